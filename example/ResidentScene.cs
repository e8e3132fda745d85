/*
 * Builds the residents' prefabs and panels. The avatar prefab is rigged by Rig, registered as a
 * resource, and handed to AvatarManager. The list-item prefab is filled by FillItem, registered,
 * and also given to the clerk panel as its pool prefab. Build then finds the flat panel that
 * FloorScene.Build made and runs FillItem on each of its items, so it depends on running after
 * FloorScene.Build, an order that TowerScene.Build keeps. Rig is also used for the avatar inside
 * each parts item.
 */
using UnityEngine;

// The residents' parts of the tower: the avatar prefab (AvatarRes/Avatar), the list items
// UIRes/AvatarItem and UIRes/PartsItem, /AvatarManager, and the add-resident, clerk and dress-up
// panels; it also fills the flat menu's resident slots.
public static class ResidentScene
{
	/// <summary>
	/// One sort toggle per commercial industry, in FloorScene's industry order without Residential.
	/// </summary>
	static readonly string[] sortButtons = { "Food", "Entertainment", "Service", "Retail" };
	/// <summary>
	/// Rig turns each name into an Animation clip, and every clip is added with the same value,
	/// 1.0.
	/// </summary>
	static readonly string[] animations = { "wait", "ride", "dash", "getdown", "hanged" };

	public static void Build( GameObject root )
	{
		GameObject avatar = Host.NewPrefab( "Avatar" );
		// Rigging comes before registering, so the registered prefab already carries its
		// controller and parts.
		Rig( avatar );
		Host.RegisterResource( "AvatarRes/Avatar", avatar );

		GameObject item = Host.NewPrefab( "AvatarItem" );
		FillItem( item.AddComponent<UIAvatarItemMenu>() );
		Host.RegisterResource( "UIRes/AvatarItem", item );
		Host.RegisterResource( "UIRes/PartsItem", PartsItem() );

		// A null parent gives a root object, as for the other managers that TowerScene.Build
		// makes.
		AvatarManager am = SceneKit.Child( null, "AvatarManager" ).AddComponent<AvatarManager>();
		am.avatarPrefab = avatar;
		am.seAddFloor = SceneKit.Clip( "se_add_avatar" );

		GameObject ui = GameObject.Find( "/UIController" );
		// Transform.Find returns null when the child is missing, so without the flat panel this
		// step is skipped rather than failing.
		Transform flats = ui.transform.Find( "ApartmentMenuPanel" );
		if( flats != null ) {
			// Passing true includes inactive children, so hidden items are filled too.
			foreach( UIAvatarItemMenu slot in flats.GetComponentsInChildren<UIAvatarItemMenu>( true ) ) {
				FillItem( slot );
			}
		}
		AddAvatarPanel( ui );
		// The clerk panel gets the same item prefab that was registered as UIRes/AvatarItem.
		ClerkMenuPanel( ui, item );
		DressupMenuPanel( ui );
		DressupPartsPanel( ui );
	}

	// the part sprites and animations of an avatar on go
	public static AvatarController Rig( GameObject go )
	{
		AvatarController ac = go.AddComponent<AvatarController>();
		Animation anim = go.AddComponent<Animation>();
		foreach( string name in animations ) {
			anim.AddClip( name, 1.0f );
		}
		ac.legL = SceneKit.Sprite( go, "LegL" );
		ac.legL2 = SceneKit.Sprite( go, "LegL2" );
		ac.legR = SceneKit.Sprite( go, "LegR" );
		ac.legR2 = SceneKit.Sprite( go, "LegR2" );
		ac.body = SceneKit.Sprite( go, "Body" );
		ac.body2 = SceneKit.Sprite( go, "Body2" );
		ac.armL = SceneKit.Sprite( go, "ArmL" );
		ac.armL2 = SceneKit.Sprite( go, "ArmL2" );
		ac.armR = SceneKit.Sprite( go, "ArmR" );
		ac.armR2 = SceneKit.Sprite( go, "ArmR2" );
		ac.head = SceneKit.Sprite( go, "Head" );
		ac.decoH = SceneKit.Sprite( go, "DecoH" );
		ac.decoB = SceneKit.Sprite( go, "DecoB" );
		ac.weaponL = SceneKit.Sprite( go, "WeaponL" );
		ac.weaponR = SceneKit.Sprite( go, "WeaponR" );
		ac.goods = SceneKit.Sprite( go, "Goods" );
		ac.sns = SceneKit.Sprite( go, "SNS" );
		ac.coin = SceneKit.Sprite( go, "Coin" );
		return ac;
	}

	// a resident item: button, picture, name, skills and the employed mark
	public static void FillItem( UIAvatarItemMenu m )
	{
		// The button is added only when it is missing, so an item that already has one does not
		// get a second UIListButton.
		if( m.button == null ) {
			m.button = m.gameObject.AddComponent<UIListButton>();
		}
		m.uiAvatar = SceneKit.Add<UIAvatar>( m.gameObject, "Avatar" );
		m.nameLabel = SceneKit.Label( m.gameObject, "Name" );
		m.paramLabel = SceneKit.Label( m.gameObject, "Param" );
		m.workIcon = SceneKit.Sprite( m.gameObject, "WorkIcon" );
		// The work mark uses the icon_work sprite and is hidden at once, so every item starts
		// unmarked.
		m.workIcon.spriteId = m.workIcon.GetSpriteIdByName( "icon_work" );
		m.workIcon.Hide( true );
	}

	static GameObject PartsItem()
	{
		GameObject go = Host.NewPrefab( "PartsItem" );
		UIPartsItem pi = go.AddComponent<UIPartsItem>();
		// Unlike in FillItem, the button is added without a check, because the object was just
		// created.
		pi.button = go.AddComponent<UIListButton>();
		pi.jewelIcon = SceneKit.Sprite( go, "JewelIcon" );
		pi.jewelIcon.spriteId = pi.jewelIcon.GetSpriteIdByName( "jewel_ssmall" );
		pi.jewelNum = SceneKit.Label( go, "JewelNum" );
		// The Avatar child carries a full rig of part sprites and animations, made by the same Rig
		// as the avatar prefab.
		pi.avatarObject = SceneKit.Child( go, "Avatar" );
		Rig( pi.avatarObject );
		return go;
	}

	/// <summary>
	/// Builds one add-resident button with its object name, text and price, plus a Price label
	/// under it.
	/// </summary>
	static UIAddAvatarButton AddButton( GameObject panel, string name, string text, int price )
	{
		UIButton button = SceneKit.Button( panel, name, null, null, text );
		UIAddAvatarButton b = button.gameObject.AddComponent<UIAddAvatarButton>();
		b.button = button;
		b.price = price;
		b.priceLabel = SceneKit.Label( button.gameObject, "Price" );
		return b;
	}

	static void AddAvatarPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "AddAvatarPanel" );
		UIAddAvatarMenuController c = panel.AddComponent<UIAddAvatarMenuController>();
		// Only the resident button has a price (3). The Twitter and Facebook buttons cost 0.
		c.NPCButton = AddButton( panel, "NPCButton", "Resident", 3 );
		c.TwitterButton = AddButton( panel, "TwitterButton", "Twitter", 0 );
		c.FacebookButton = AddButton( panel, "FacebookButton", "Facebook", 0 );
	}

	static void ClerkMenuPanel( GameObject ui, GameObject item )
	{
		GameObject panel = SceneKit.Panel( ui, "ClerkMenuPanel" );
		UIClerkMenuController c = panel.AddComponent<UIClerkMenuController>();
		c.poolPrefab = item;
		c.uiScrollList = SceneKit.Add<UICustomScrollList>( panel, "List" );
		c.buttons = new UIStateToggleBtn[ sortButtons.Length ];
		for( int i = 0; i < sortButtons.Length; i++ ) {
			// The toggles are named Sort/Food, Sort/Entertainment and so on. Each gets a
			// BoxCollider and a control_text label showing its industry.
			c.buttons[ i ] = SceneKit.Add<UIStateToggleBtn>( panel, "Sort/" + sortButtons[ i ] );
			c.buttons[ i ].gameObject.AddComponent<BoxCollider>();
			c.buttons[ i ].spriteText = SceneKit.Label( c.buttons[ i ].gameObject, "control_text", sortButtons[ i ] );
		}
		c.noneLabel = SceneKit.Label( panel, "NoneLabel" );
		c.numberLabel = SceneKit.Label( panel, "Number" );
		c.seButton = SceneKit.Clip( "se_button" );
	}

	static void DressupMenuPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "DressupMenuPanel" );
		UIDressupMenuController c = panel.AddComponent<UIDressupMenuController>();
		// The five buttons stay in this order: Head, Body, Accessories, Weapon, Color. Each gets a
		// method name but no target object.
		c.buttons = new UIButton[] {
			SceneKit.Button( panel, "Head", null, "HeadButton", "Head" ),
			SceneKit.Button( panel, "Body", null, "BodyButton", "Body" ),
			SceneKit.Button( panel, "Accessories", null, "AccessoriesButton", "Accessories" ),
			SceneKit.Button( panel, "Weapon", null, "WeaponButton", "Weapon" ),
			SceneKit.Button( panel, "Color", null, "ColorButton", "Color" ),
		};
		c.avatarName = SceneKit.Label( panel, "AvatarName" );
		c.uiAvatar = SceneKit.Add<UIAvatar>( panel, "Avatar" );
	}

	static void DressupPartsPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "DressupPartsPanel" );
		UIDressupPartsController c = panel.AddComponent<UIDressupPartsController>();
		c.button = SceneKit.Button( panel, "DecideButton" );
		c.uiAvatar = SceneKit.Add<UIAvatar>( panel, "Avatar" );
		c.avatarName = SceneKit.Label( panel, "AvatarName" );
		c.partsList = SceneKit.Add<UIScrollList>( panel, "PartsList" );
		c.seFitting = SceneKit.Clip( "se_fitting" );
		c.seButton = SceneKit.Clip( "se_button" );
	}

}
