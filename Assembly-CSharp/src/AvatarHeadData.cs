using UnityEngine;

/// <summary>
/// A head part: its sprite is the part id and it brings its own skin colour.
/// </summary>
public class AvatarHeadData : AvatarPartsData
{
	public Color32 RGBColor { get; set; }
}
