using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The avatar prefab's component: draws a resident, visitor or VIP from its part sprites (each
/// sprite shows the part id), plays its animations and walks visitors to the elevator or away.
/// </summary>
public class AvatarController : MonoBehaviour
{
	// layer of avatars drawn in the menus
	public const int UILayer = 8;
	// seconds a visitor walks to the elevator or out of the tower
	public const float WalkSeconds = 1.0f;
	public const float VisitSeconds = 3.0f;
	static readonly Color32[] dressColors = {
		new Color32( 230, 60, 60, 255 ), new Color32( 60, 120, 230, 255 ), new Color32( 60, 180, 90, 255 ),
		new Color32( 240, 200, 60, 255 ), new Color32( 160, 80, 200, 255 ), new Color32( 255, 255, 255, 255 ),
	};

	public tk2dSprite head;
	public tk2dSprite body;
	public tk2dSprite body2;
	public tk2dSprite armL;
	public tk2dSprite armL2;
	public tk2dSprite armR;
	public tk2dSprite armR2;
	public tk2dSprite legL;
	public tk2dSprite legL2;
	public tk2dSprite legR;
	public tk2dSprite legR2;
	public tk2dSprite decoH;
	public tk2dSprite decoB;
	public tk2dSprite weaponL;
	public tk2dSprite weaponR;
	public tk2dSprite goods;
	public tk2dSprite sns;
	public tk2dSprite coin;
	// the entrance cat: walks out of the tower as it appears
	public bool walkOffOnStart = false;

	string key = string.Empty;
	bool isWalkPending = false;
	string animName = string.Empty;
	Color32 dressColor = Color.white;
	Color32 skinColor = Color.white;
	int isBody2SkinColor = 0;
	float walkEnd = 0f;
	float leaveEnd = 0f;
	float coinEnd = 0f;
	float boardEnd = 0f;
	List<KeyValuePair<tk2dSprite, string>> undoList = new List<KeyValuePair<tk2dSprite, string>>();

	public string Key { get { return key; } }
	public string AnimationName { get { return animName; } }
	public bool IsInElevator { get; set; }

	public GameObject AvatarGameObject
	{
		get { return gameObject; }
	}

	public Color32 DressColor
	{
		get { return dressColor; }
	}

	public Transform Parent
	{
		set { transform.parent = value; }
	}

	public string HeadSpriteName
	{
		set { SetPart( head, value ); }
	}

	public int IsBody2SkinColor
	{
		get { return isBody2SkinColor; }
	}

	tk2dSprite[] AllSprites()
	{
		return new tk2dSprite[] { head, body, body2, armL, armL2, armR, armR2, legL, legL2, legR, legR2, decoH, decoB, weaponL, weaponR, goods, sns, coin };
	}

	static void SetPart( tk2dSprite sprite, string partName )
	{
		if( sprite == null ) {
			return;
		}
		bool isNone = string.IsNullOrEmpty( partName ) || partName == "none";
		if( !isNone ) {
			sprite.spriteId = sprite.GetSpriteIdByName( partName );
		}
		sprite.Hide( isNone );
	}

	static void Tint( tk2dSprite sprite, Color32 color )
	{
		if( sprite != null ) {
			sprite.color = color;
		}
	}

	void ApplyColors()
	{
		Tint( body, dressColor );
		Tint( armL, dressColor );
		Tint( armR, dressColor );
		Tint( body2, isBody2SkinColor == 1 ? skinColor : dressColor );
		Tint( head, skinColor );
		Tint( armL2, skinColor );
		Tint( armR2, skinColor );
	}

	// isVisitor: a passer-by, visitor or VIP; played "ride" it walks to the elevator, "dash" away
	public void Setup( string key, AvatarData data, bool isVisitor, string layerName )
	{
		this.key = key;
		// the object is named by the avatar's key
		if( !string.IsNullOrEmpty( key ) ) {
			gameObject.name = key;
		}
		isWalkPending = isVisitor;
		IsInElevator = false;
		walkEnd = leaveEnd = coinEnd = boardEnd = 0f;
		undoList.Clear();
		SetPart( goods, null );
		SetPart( sns, null );
		SetPart( coin, null );
		SetLayer( layerName, true );
	}

	/// <summary>
	/// Draws the record. A new avatar (isRestore false) gets a random dress colour and the skin of
	/// its head; a restored one keeps the saved colours.
	/// </summary>
	public void BuildAvatar( AvatarData data, bool isRestore )
	{
		Color32 color = data.DressColor;
		if( !isRestore ) {
			color = dressColors[ Random.Range( 0, dressColors.Length ) ];
			AvatarHeadData headData = AvatarPartsManager.Instance.GetAvatarPartsData( data.HeadId ) as AvatarHeadData;
			if( headData != null ) {
				data.SkinColor = headData.RGBColor;
			}
		}
		SetSprite( data, color, true );
	}

	// all part sprites of the record in that dress colour; isEquip also its accessories and weapons
	public void SetSprite( AvatarData data, Color color, bool isEquip )
	{
		SetPart( head, data.HeadId );
		SetPart( body, data.BodyId );
		SetPart( body2, data.BodyId2 );
		SetPart( armL, data.LeftArmId );
		SetPart( armL2, data.LeftArmId2 );
		SetPart( armR, data.RightArmId );
		SetPart( armR2, data.RightArmId2 );
		SetPart( legL, data.LeftLegId );
		SetPart( legL2, data.LeftLegId2 );
		SetPart( legR, data.RightLegId );
		SetPart( legR2, data.RightLegId2 );
		if( isEquip ) {
			SetPart( decoH, data.DecoH );
			SetPart( decoB, data.DecoB );
			SetPart( weaponL, data.WeaponL );
			SetPart( weaponR, data.WeaponR );
		}
		dressColor = color;
		skinColor = data.SkinColor;
		isBody2SkinColor = data.IsBody2SkinColor;
		ApplyColors();
	}

	public void SetSkinColor( Color32 color, bool isBody2 )
	{
		skinColor = color;
		isBody2SkinColor = isBody2 ? 1 : 0;
		ApplyColors();
	}

	public void BodyParts( AvatarBodyData bodyData )
	{
		SetPart( body, bodyData.BodyId );
		SetPart( body2, bodyData.BodyId2 );
		SetPart( armL, bodyData.LeftArmId );
		SetPart( armL2, bodyData.LeftArmId2 );
		SetPart( armR, bodyData.RightArmId );
		SetPart( armR2, bodyData.RightArmId2 );
		SetPart( legL, bodyData.LeftLegId );
		SetPart( legL2, bodyData.LeftLegId2 );
		SetPart( legR, bodyData.RightLegId );
		SetPart( legR2, bodyData.RightLegId2 );
		isBody2SkinColor = bodyData.IsBody2SkinColor;
		ApplyColors();
	}

	tk2dSprite SlotSprite( string slot )
	{
		switch( slot ) {
			case "DecoH": return decoH;
			case "DecoB": return decoB;
			case "WeaponL": return weaponL;
			case "WeaponR": return weaponR;
		}
		return null;
	}

	// wears the accessory or weapon; UndoEquipParts takes it off again
	public void EquipParts( AvatarEquipmentData equip )
	{
		tk2dSprite sprite = SlotSprite( equip.Slot );
		if( sprite == null ) {
			return;
		}
		undoList.Add( new KeyValuePair<tk2dSprite, string>( sprite, sprite.IsHidden() ? null : sprite.CurrentSpriteName ) );
		SetPart( sprite, equip.Id );
	}

	public void UndoEquipParts()
	{
		for( int i = undoList.Count - 1; i >= 0; i-- ) {
			SetPart( undoList[ i ].Key, undoList[ i ].Value );
		}
		undoList.Clear();
	}

	// the look of another avatar (null: unchanged)
	public void CopyAvatar( AvatarController src )
	{
		if( src == null ) {
			return;
		}
		tk2dSprite[] mine = AllSprites();
		tk2dSprite[] theirs = src.AllSprites();
		for( int i = 0; i < mine.Length; i++ ) {
			if( mine[ i ] != null && theirs[ i ] != null ) {
				mine[ i ].spriteId = theirs[ i ].spriteId;
				mine[ i ].color = theirs[ i ].color;
				mine[ i ].Hide( theirs[ i ].IsHidden() );
			}
		}
		dressColor = src.dressColor;
		skinColor = src.skinColor;
		isBody2SkinColor = src.isBody2SkinColor;
	}

	public void SetLayer( string layerName, bool isChildren )
	{
		int layer = layerName == "UIComponent" ? UILayer : 0;
		gameObject.layer = layer;
		if( isChildren ) {
			foreach( Transform child in transform ) {
				child.gameObject.layer = layer;
			}
		}
	}

	public void PlayAnimation( string animName, bool isRandomStart, float speed, WrapMode mode )
	{
		this.animName = animName;
		Animation anim = GetComponent<Animation>();
		if( anim != null && anim[ animName ] != null ) {
			anim.wrapMode = mode;
			anim[ animName ].speed = speed;
			anim.Play( animName );
		}
		// the first animation of a new visitor sends it to the elevator or away
		if( isWalkPending && ( animName == "ride" || animName == "dash" ) ) {
			walkEnd = Time.time + WalkSeconds;
		}
		isWalkPending = false;
	}

	// 0 faces left, 1 faces right
	public void SetDirection( int dir )
	{
		Vector3 scale = transform.localScale;
		scale.x = dir == 1 ? -Mathf.Abs( scale.x ) : Mathf.Abs( scale.x );
		transform.localScale = scale;
	}

	// the place of the order-th bed or work slot on the floor
	public void InitPosition( int order )
	{
		transform.localPosition = new Vector3( -1.2f + order * 0.6f, 0f, 0f );
	}

	public void ShowSNS( string facebookId, string twitterId )
	{
		if( !string.IsNullOrEmpty( facebookId ) ) {
			SetPart( sns, "sns_facebook" );
		}
		else if( !string.IsNullOrEmpty( twitterId ) ) {
			SetPart( sns, "sns_twitter" );
		}
	}

	// a shopper carrying the goods it came for; it leaves after a while
	public void SetVisitor( string goodsImgName, bool isCrazyMenu )
	{
		IsInElevator = false;
		SetPart( goods, goodsImgName );
		// the crazy menu's goods shine
		Tint( goods, isCrazyMenu ? Color.yellow : Color.white );
		leaveEnd = Time.time + VisitSeconds;
	}

	// steps out of the elevator and walks away
	public void WalkOff()
	{
		leaveEnd = Time.time + WalkSeconds;
	}

	public void CoinEffect()
	{
		SetPart( coin, "coin_ssmall" );
		coinEnd = Time.time + 1.0f;
		// the passenger pays and leaves with the coins
		leaveEnd = coinEnd;
	}

	void Start()
	{
		if( walkOffOnStart ) {
			animName = "dash";
			walkEnd = Time.time + WalkSeconds;
		}
	}

	void Update()
	{
		if( coinEnd > 0f && Time.time >= coinEnd ) {
			coinEnd = 0f;
			SetPart( coin, null );
		}
		if( walkEnd > 0f && Time.time >= walkEnd ) {
			walkEnd = 0f;
			if( animName == "ride" ) {
				IsInElevator = true;
				boardEnd = Time.time + WalkSeconds;
			}
			else {
				ObjectPoolManager.DestroyPooled( gameObject, true );
				return;
			}
		}
		// a visitor the elevator did not take goes away
		if( boardEnd > 0f && Time.time >= boardEnd ) {
			boardEnd = 0f;
			if( transform.parent == null ) {
				IsInElevator = false;
				ObjectPoolManager.DestroyPooled( gameObject, true );
				return;
			}
		}
		if( leaveEnd > 0f && Time.time >= leaveEnd ) {
			leaveEnd = 0f;
			ObjectPoolManager.DestroyPooled( gameObject, true );
		}
	}
}
