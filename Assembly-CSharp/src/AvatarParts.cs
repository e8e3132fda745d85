/*
 * Abstract base that stores an avatar's look as string ids: head, a body with a second body piece,
 * two segments for each arm and leg, and four equipment slots. It also holds the skin and dress
 * colours and the last sprite id seen for each equipment slot. Every field is exposed through a
 * get/set property that stores and returns the value with no check or conversion.
 */
using UnityEngine;

public abstract class AvatarParts
{
	protected string headId;
	protected string bodyId;
	protected string bodyId2;	// 肩2
	protected string rightArmId;
	protected string rightArmId2; // 肘
	protected string leftArmId;
	protected string leftArmId2;
	protected string rightLegId;
	protected string rightLegId2;
	protected string leftLegId;
	protected string leftLegId2;
	
	/// <summary>
	/// Equipment slots start as the literal "none" rather than null, so code reading an empty slot
	/// gets that string.
	/// </summary>
	protected string weaponL = "none";
	protected string weaponR = "none";
	protected string decoB = "none";
	protected string decoH = "none";
	
	/// <summary>
	/// Each sprite id starts at -1, which differs from any non-negative id, until a value is stored
	/// through its property.
	/// </summary>
	protected int preWeaponLSpriteId = -1;
	protected int preWeaponRSpriteId = -1;
	protected int preDecoBSpriteId = -1;
	protected int preDecoHSpriteId = -1;
	
	/// <summary>
	/// The default Color32 has all four channels at zero until SkinColor is set.
	/// </summary>
	protected Color32 skinColor = new Color32();
	
	/// <summary>
	/// Kept as an int rather than a bool, and the property passes the int through unchanged.
	/// </summary>
	protected int isBody2SkinColor = 0;
	
	/// <summary>
	/// Starts as white until DressColor is assigned.
	/// </summary>
	protected Color32 dressColor = Color.white;
	
	public string HeadId {
		set {
			this.headId = value;
		}
		
		get {
			return this.headId;
		}
	}
	
	public string BodyId {
		set {
			this.bodyId = value;
		}
		
		get {
			return this.bodyId;
		}
	}
	
	public string BodyId2 {
		set {
			this.bodyId2 = value;
		}
		
		get {
			return this.bodyId2;
		}
	}
	
	public string RightArmId {
		set {
			this.rightArmId = value;
		}
		
		get {
			return this.rightArmId;
		}
	}
	
	public string RightArmId2 {
		set {
			this.rightArmId2 = value;
		}
		
		get {
			return this.rightArmId2;
		}
	}
	
	public string LeftArmId {
		set {
			this.leftArmId = value;
		}
		
		get {
			return this.leftArmId;
		}
	}
	
	public string LeftArmId2 {
		set {
			this.leftArmId2 = value;
		}
		
		get {
			return this.leftArmId2;
		}
	}
	
	public string RightLegId {
		set {
			this.rightLegId = value;
		}
		
		get {
			return this.rightLegId;
		}
	}
	
	public string RightLegId2 {
		set {
			this.rightLegId2 = value;
		}
		
		get {
			return this.rightLegId2;
		}
	}
	
	public string LeftLegId {
		set {
			this.leftLegId = value;
		}
		
		get {
			return this.leftLegId;
		}
	}
	
	public string LeftLegId2 {
		set {
			this.leftLegId2 = value;
		}
		
		get {
			return this.leftLegId2;
		}
	}
	
	public string WeaponL {
		set {
			this.weaponL = value;
		}
		
		get {
			return this.weaponL;
		}
	}
	
	public string WeaponR {
		set {
			this.weaponR = value;
		}
		
		get {
			return this.weaponR;
		}
	}
	
	public string DecoB {
		set {
			this.decoB = value;
		}
		
		get {
			return this.decoB;
		}
	}

	public string DecoH {
		set {
			this.decoH = value;
		}
		
		get {
			return this.decoH;
		}
	}
	
	
	public int PreWeaponLSpriteId {
		set {
			this.preWeaponLSpriteId = value;
		}
		
		get {
			return this.preWeaponLSpriteId;
		}
	}
	
	public int PreWeaponRSpriteId {
		set {
			this.preWeaponRSpriteId = value;
		}
		
		get {
			return this.preWeaponRSpriteId;
		}
	}
	
	
	
	public int PreDecoBSpriteId {
		set {
			this.preDecoBSpriteId = value;
		}
		
		get {
			return this.preDecoBSpriteId;
		}
	}
	
	public int PreDecoHSpriteId {
		set {
			this.preDecoHSpriteId = value;
		}
		
		get {
			return this.preDecoHSpriteId;
		}
	}
	
	public Color32 SkinColor {
		set {
			this.skinColor = value;
		}
		
		get {
			return this.skinColor;
		}
	}

	public int IsBody2SkinColor {
		set {
			this.isBody2SkinColor = value;
		}
		
		get {
			return this.isBody2SkinColor;
		}
	}
	
	public Color32 DressColor {
		set {
			this.dressColor = value;
		}
		
		get {
			return this.dressColor;
		}
	}
}
