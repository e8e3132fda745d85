using UnityEngine;

/// <summary>
/// One row of the name table. NameCul "JP" puts the family name first in Japanese.
/// </summary>
public class AvatarName
{
	public string NameCul { get; set; }
	public string NameJPN { get; set; }
	public string NameENG { get; set; }
}
