using UnityEngine;

/// <summary>
/// One avatar part of the parts table. PartsType is 1 head, 2 body, 3 accessory, 4 weapon. A
/// negative Price keeps the part out of the dress-up lists; 0 is owned from the start. Gender 0
/// suits every gender.
/// </summary>
public class AvatarPartsData
{
	public string Id { get; set; }
	public int Price { get; set; }
	public int PartsType { get; set; }
	public int Gender { get; set; }
}
