/*
 * Builds the three floor prefabs, the FloorManager that receives them, and the floor menu panels
 * under the UI root. FloorPrefab makes each prefab with its tap button, then the caller adds the
 * prefab's own controller, then Join fills the shared floor sprites and name label. Join reads the
 * FloorController from the object, so the controller must be added before Join runs. The build
 * menu gets one button per entry of industries, and each button's index becomes its industry
 * number. ApartmentMenuPanel's items are left bare for ResidentScene.Build to fill, which is why
 * FloorScene.Build runs first.
 */
using UnityEngine;

// The tower's floors: the floor prefabs (Floor, Entrance, OwnerRoom),
// the /FloorManager that builds the floors from them (Floor0 the entrance, Floor1.., NewFloor the
// lot for a new floor, OwnerRoom), and the build, shop, flat and rank-up menu panels.
public static class FloorScene
{
	/// <summary>
	/// The index here is the industry number given to each build button, from 0 for Residential to
	/// 4 for Retail. The order matches IndustryColor's getters.
	/// </summary>
	static readonly string[] industries = { "Residential", "Food", "Entertainment", "Service", "Retail" };

	public static void Build( GameObject root )
	{
		GameObject floor = FloorPrefab( "Floor" );
		floor.AddComponent<FloorController>();
		// Join comes after AddComponent<FloorController> because it fetches that component to fill
		// it.
		Join( floor );

		GameObject entrance = FloorPrefab( "Entrance" );
		EntranceController ec = entrance.AddComponent<EntranceController>();
		Join( entrance );
		ec.appearancePoint = new Transform[] {
			SceneKit.Child( entrance, "AppearancePoint0" ).transform,
			SceneKit.Child( entrance, "AppearancePoint1" ).transform,
		};
		// The two appearance points sit 0.3 and 0.6 world units to the left of the entrance's
		// origin.
		ec.appearancePoint[ 0 ].localPosition = new Vector3( -0.3f, 0.0f, 0.0f );
		ec.appearancePoint[ 1 ].localPosition = new Vector3( -0.6f, 0.0f, 0.0f );
		ec.lineLockUp = SceneKit.Sprite( entrance, "LineLockUp" );
		ec.lineLockDown = SceneKit.Sprite( entrance, "LineLockDown" );
		ec.frontL = SceneKit.Sprite( entrance, "FrontL" );
		ec.frontR = SceneKit.Sprite( entrance, "FrontR" );
		ec.nekoSe = SceneKit.Clip( "se_cat" );

		GameObject owner = FloorPrefab( "OwnerRoom" );
		owner.AddComponent<OwnerRoomController>();
		Join( owner );

		// FloorManager is a root object that is given the three prefabs and the build sound.
		GameObject manager = new GameObject( "FloorManager" );
		FloorManager fm = manager.AddComponent<FloorManager>();
		fm.floorPrefab = floor;
		fm.entrancePrefab = entrance;
		fm.ownerRoomPrefab = owner;
		fm.seBuild = SceneKit.Clip( "se_build" );

		// UIController must already exist; TowerScene.Build creates it before calling here.
		GameObject ui = GameObject.Find( "/UIController" );
		BuildMenuPanel( ui );
		StoreMenuPanel( ui );
		ApartmentMenuPanel( ui );
		// The rank-up panel is built inline because its controller needs only a message label.
		GameObject rankUp = SceneKit.Panel( ui, "RankUpMenuPanel" );
		rankUp.AddComponent<UIRankUpMenuController>().message = SceneKit.Label( rankUp, "Message" );
	}

	// a floor: tap button first (TapFloor reads it when it wakes), sprites and name
	static GameObject FloorPrefab( string name )
	{
		GameObject go = Host.NewPrefab( name );
		go.AddComponent<UIButton>();
		go.AddComponent<TapFloor>();
		return go;
	}

	static void Join( GameObject go )
	{
		FloorController fc = go.GetComponent<FloorController>();
		fc.floorSprite = SceneKit.Sprite( go, "FloorSprite" );
		fc.elvSpaceSprite = SceneKit.Sprite( go, "ElvSpace" );
		fc.floorName = SceneKit.Label( go, "FloorName" );
	}

	static void BuildMenuPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "BuildMenuPanel" );
		UIBuildMenuController c = panel.AddComponent<UIBuildMenuController>();
		c.title = SceneKit.Label( panel, "Title" );
		c.alertSprite = SceneKit.Sprite( panel, "Alert" );
		// Button i gets industry number i. c.buttonList is indexed here without being created, so
		// it must already have room for industries.Length entries.
		for( int i = 0; i < industries.Length; i++ ) {
			// The industry name serves as both the button's object name and its text.
			UIButton button = SceneKit.Button( panel, industries[ i ], null, null, industries[ i ] );
			UIBuildButton b = button.gameObject.AddComponent<UIBuildButton>();
			b.IndustryType = i;
			b.countLabel = SceneKit.Label( button.gameObject, "Count" );
			c.buttonList[ i ] = b;
		}
	}

	static void StoreMenuPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "StoreMenuPanel" );
		UIStoreMenuController c = panel.AddComponent<UIStoreMenuController>();
		c.industryIcon = SceneKit.Sprite( panel, "IndustryIcon" );
		c.storeLevel = SceneKit.Label( panel, "StoreLevel" );
		c.storeName = SceneKit.Label( panel, "StoreName" );
		c.discountRate = SceneKit.Label( panel, "DiscountRate" );
		UIButton upgrade = SceneKit.Button( panel, "UpgradeButton" );
		c.upgradeButton = upgrade.gameObject.AddComponent<UIUpgradeButton>();
		// The upgrade button's label is the sprite text that SceneKit.Button made for it.
		c.upgradeButton.label = upgrade.spriteText;
		// Only the last slot gets isCrazyMenu true. If ItemMax were 4, Item0 to Item2 would be
		// normal and Item3 the crazy menu. Like buttonList, uiStoreItemMenus is filled here
		// without being created.
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			c.uiStoreItemMenus[ i ] = StoreItem( panel, "Item" + i, i == CommercialFloorData.ItemMax - 1 );
		}
		c.delButton = SceneKit.Button( panel, "DeleteButton" );
		c.dopingButton = SceneKit.Button( panel, "DopingButton" );
		c.moveFloorButton = SceneKit.Button( panel, "MoveFloorButton" );
		c.seButton = SceneKit.Clip( "se_button" );
	}

	/// <summary>
	/// Creates a store item child holding every sprite, label and button its menu uses. isCrazyMenu
	/// only decides whether the Tension sprite is made.
	/// </summary>
	static UIStoreItemMenu StoreItem( GameObject panel, string name, bool isCrazyMenu )
	{
		GameObject go = SceneKit.Child( panel, name );
		UIStoreItemMenu m = go.AddComponent<UIStoreItemMenu>();
		m.isCrazyMenu = isCrazyMenu;
		m.uiAvatar = SceneKit.Add<UIAvatar>( go, "Avatar" );
		m.avatarButton = SceneKit.Button( go, "AvatarButton" );
		m.hireIcon = SceneKit.Sprite( go, "HireIcon" );
		m.parameterFrame = SceneKit.Sprite( go, "ParameterFrame" );
		m.avatarParam = SceneKit.Label( go, "AvatarParam" );
		m.favorite = SceneKit.Sprite( go, "Favorite" );
		m.frameSprite = SceneKit.Sprite( go, "Frame" );
		m.line = SceneKit.Sprite( go, "Line" );
		m.goodsIcon = SceneKit.Sprite( go, "GoodsIcon" );
		// Four price icons, named PriceIcon0 to PriceIcon3.
		m.priceIcons = new tk2dSprite[ 4 ];
		for( int i = 0; i < 4; i++ ) {
			m.priceIcons[ i ] = SceneKit.Sprite( go, "PriceIcon" + i );
		}
		m.goodsButton = SceneKit.Button( go, "GoodsButton" );
		m.stockFrame = SceneKit.Sprite( go, "StockFrame" );
		m.stockSprite = SceneKit.Sprite( go, "StockSprite" );
		m.statusIcon = SceneKit.Sprite( go, "StatusIcon" );
		m.clockIcon = SceneKit.Sprite( go, "ClockIcon" );
		m.stockIcon = SceneKit.Sprite( go, "StockIcon" );
		m.stockRate = SceneKit.Label( go, "StockRate" );
		m.itemName = SceneKit.Label( go, "ItemName" );
		m.stockTime = SceneKit.Label( go, "StockTime" );
		m.itemStock = SceneKit.Label( go, "ItemStock" );
		m.itemValue = SceneKit.Label( go, "ItemValue" );
		m.fixedLabel = SceneKit.Label( go, "FixedLabel" );
		m.hireLabel = SceneKit.Label( go, "HireLabel" );
		// the crazy menu has no clerk of its own, so no mood
		if( !isCrazyMenu ) {
			// On the crazy item, tension stays at its default.
			m.tension = SceneKit.Sprite( go, "Tension" );
		}
		m.infoLabel = SceneKit.Label( go, "InfoLabel" );
		return m;
	}

	static void ApartmentMenuPanel( GameObject ui )
	{
		GameObject panel = SceneKit.Panel( ui, "ApartmentMenuPanel" );
		UIApartmentMenuController c = panel.AddComponent<UIApartmentMenuController>();
		// Unlike the store panel, this array is created here, sized by
		// ResidentialFloorData.StayMax.
		c.items = new UIAvatarItemMenu[ ResidentialFloorData.StayMax ];
		for( int i = 0; i < c.items.Length; i++ ) {
			// The items are bare children named Item0, Item1 and so on. Their button, picture and
			// labels come from ResidentScene.FillItem, which finds them later.
			c.items[ i ] = SceneKit.Add<UIAvatarItemMenu>( panel, "Item" + i );
		}
		c.label = SceneKit.Label( panel, "Label" );
		c.deleteButton = SceneKit.Button( panel, "DeleteButton" );
		c.moveButton = SceneKit.Button( panel, "MoveButton" );
		c.seButton = SceneKit.Clip( "se_button" );
	}
}
