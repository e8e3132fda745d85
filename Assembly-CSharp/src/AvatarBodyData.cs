using UnityEngine;

/// <summary>
/// A body part: the body, shoulder, arm and leg sprites are named after the part id.
/// IsBody2SkinColor 1 tints the shoulder with the skin colour.
/// </summary>
public class AvatarBodyData : AvatarPartsData
{
	public int IsBody2SkinColor { get; set; }

	public string BodyId { get { return Id + "_body"; } }
	public string BodyId2 { get { return Id + "_body2"; } }
	public string LeftArmId { get { return Id + "_arml"; } }
	public string LeftArmId2 { get { return Id + "_arml2"; } }
	public string RightArmId { get { return Id + "_armr"; } }
	public string RightArmId2 { get { return Id + "_armr2"; } }
	public string LeftLegId { get { return Id + "_legl"; } }
	public string LeftLegId2 { get { return Id + "_legl2"; } }
	public string RightLegId { get { return Id + "_legr"; } }
	public string RightLegId2 { get { return Id + "_legr2"; } }
}
