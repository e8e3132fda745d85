using UnityEngine;

/// <summary>
/// An accessory or weapon. Slot names the place it is worn: DecoH, DecoB, WeaponL or WeaponR.
/// </summary>
public class AvatarEquipmentData : AvatarPartsData
{
	public string Slot { get; set; }
}
