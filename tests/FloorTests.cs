/*
 * These tests drive floor building and the shop menu through taps on scene paths. NewTower starts
 * a fresh save, finishes the tutorials if asked, and builds each named industry from the build
 * menu, closing the pop-up and menu each build leaves. Flat and Shop are the data ids of floors 1
 * and 2, where a "Residential" then a shop build always lands. Hire moves a new resident of the
 * flat into item slot 0 of the shop. The expected texts are the English strings the menus show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Building, rebuilding, the shop menu, deleting and moving floors, floors after a restart.
public class FloorTests
{
	/// <summary>
	/// Data ids of floors 1 and 2, the same floors tapped as /FloorManager/Floor1 and Floor2.
	/// </summary>
	const int Flat = 11, Shop = 12;
	static ApplicationData App { get { return ApplicationDataManager.AppData; } }
	static UIPopUpMenu PopUp { get { return UIController.Instance.popUpMenu; } }
	/// <summary>
	/// Fetched on every use, so it sees the shop's data after a restart, rebuild or move.
	/// </summary>
	static CommercialFloorData ShopData { get { return (CommercialFloorData)FloorManager.GetFloorData( Shop ); } }

	// a new tower; with tutorials done, the industry buttons (0 residential..4 retail) are built
	static void NewTower( bool tutorials, params string[] builds )
	{
		TestGame.NewDataPath();
		TestGame.Start();
		if( tutorials ) {
			foreach( string id in new[] { "t_ApartmentB", "t_SelectRestaurantA", "t_Sellstart", "t_Slothowto", "t_Slotresident",
					"t_Staff1", "t_Staff2", "t_Staff3", "t_Tension", "t_Flow", "t_Quickstock", "t_StockfinishB" } ) {
				TutorialManager.Finish( id );
			}
		}
		foreach( string industry in builds ) {
			Build( industry );
			// A build can leave a pop-up, such as the new-floor bonus, and an open menu. Both are
			// closed so the next Build starts from the tower.
			if( !PopUp.IsHidden ) {
				Tap( "/UIController/PopUpMenu/Base/XButton" );
			}
			UIController.Instance.EndMenu();
		}
	}

	static void Tap( string path )
	{
		TestGame.Tap( path, 0.1f );
	}

	static void Build( string industry )
	{
		Tap( "/FloorManager/NewFloor" );
		Tap( "/UIController/BuildMenuPanel/" + industry );
	}

	static string Text( string path )
	{
		return GameObject.Find( path ).GetComponent<SpriteText>().Text;
	}

	static bool Active( string path )
	{
		GameObject go = GameObject.Find( path );
		// A missing object counts as not active.
		return go != null && go.active;
	}

	// a new resident of the flat, hired from the shop's clerk menu for slot 0
	static string Hire()
	{
		// The new avatar is the only one, so First in AvatarDataList is the one hired from the
		// clerk list's single row.
		AvatarManager.Instance.AddAvatar( Flat );
		OpenShop( "Item0/GoodsButton" );
		Host.Run( 0.2f );
		Tap( "/UIController/ClerkMenuPanel/List/AvatarItem(Clone)" );
		string key = AvatarManager.AvatarDataList.Keys.First();
		Assert.Equal( key, ShopData.WorkList[ 0 ] );
		return key;
	}

	static void OpenShop( string button = null )
	{
		// Ending any open menu first lets the tap on Floor2 open the store menu from a clear
		// screen.
		UIController.Instance.EndMenu();
		Tap( "/FloorManager/Floor2" );
		if( button != null ) {
			Tap( "/UIController/StoreMenuPanel/" + button );
		}
	}

	[Fact]
	public void BuildFromTheMenuPaysTheBonusThenRanksUp()
	{
		NewTower( false );
		int jewel = App.Jewel;
		// With no tutorials done, the first floor pays a 1-jewel bonus and says so in the pop-up.
		Build( "Residential" );
		Assert.Equal( 2, FloorManager.FloorCount );
		Assert.True( FloorManager.GetFloorData( Flat ).IsResidential() );
		Assert.Equal( "Apartment", Text( "/FloorManager/Floor1/FloorName" ) );
		Assert.Equal( "Here are 1 jewels for the new floor!", PopUp.messageLabel.Text );
		Assert.Equal( jewel + 1, App.Jewel );

		// A fourth floor (Retail) after three built ranks the tower up. The rank-up panel shows
		// instead of a pop-up, and the entrance's elevator space changes to the e_1 sprite.
		NewTower( true, "Residential", "Food", "Food" );
		Build( "Retail" );
		Assert.Equal( 5, FloorManager.FloorCount );
		Assert.True( Active( "/UIController/RankUpMenuPanel" ) );
		Assert.True( PopUp.IsHidden );
		Assert.Equal( "e_1", GameObject.Find( "/FloorManager/Floor0/ElvSpace" ).GetComponent<tk2dSprite>().CurrentSpriteName );
	}

	[Fact]
	public void BuildingPastTheIndustryMaximumShowsItsPopUp()
	{
		NewTower( true, "Residential", "Food", "Food" );
		// A third Food floor is refused with the industry's pop-up, and the floor count stays at
		// 4.
		Build( "Food" );
		Assert.Equal( "No more Food floors can be built.", PopUp.messageLabel.Text );
		Assert.Equal( 4, FloorManager.FloorCount );
	}

	[Fact]
	public void HousingAlertShowsPastFiveShopsToThreeFlats()
	{
		NewTower( true, "Residential", "Food" );
		Tap( "/FloorManager/NewFloor" );
		// With one shop to one flat the alert is hidden. A second Food shop makes it two shops to
		// one flat, and the next build menu shows the alert.
		Assert.True( GameObject.Find( "/UIController/BuildMenuPanel/Alert" ).GetComponent<tk2dSprite>().IsHidden() );
		Tap( "/UIController/BuildMenuPanel/Food" );
		UIController.Instance.EndMenu();
		Tap( "/FloorManager/NewFloor" );
		Assert.False( GameObject.Find( "/UIController/BuildMenuPanel/Alert" ).GetComponent<tk2dSprite>().IsHidden() );
	}

	[Fact]
	public void RebuildAShopAsAnotherIndustry()
	{
		NewTower( true, "Residential", "Food" );
		// The shop's UpgradeButton opens the build menu as a rebuild. Entertainment replaces the
		// shop in place, so the floor count stays at 3.
		OpenShop( "UpgradeButton" );
		Assert.Equal( "Rebuild the floor", Text( "/UIController/BuildMenuPanel/Title" ) );
		Tap( "/UIController/BuildMenuPanel/Entertainment" );
		Assert.Equal( 2, ShopData.IndustryType );
		Assert.Equal( "enter01", ShopData.FloorId );
		Assert.Equal( 3, FloorManager.FloorCount );
		Assert.Equal( "Karaoke", Text( "/FloorManager/Floor2/FloorName" ) );
	}

	[Fact]
	public void ShopDeliversForCoinsThenSellsOverTime()
	{
		NewTower( true, "Residential", "Food" );
		Hire();
		OpenShop();
		Assert.Equal( "Noodle Bar", Text( "/UIController/StoreMenuPanel/StoreName" ) );
		Assert.Equal( "Lv 1", Text( "/UIController/StoreMenuPanel/StoreLevel" ) );
		int rate = FloorManager.CalcTotalDiscountRate( Shop );
		Assert.Equal( rate.ToString(), Text( "/UIController/StoreMenuPanel/DiscountRate" ) );
		// Cost is the base of 10 coins reduced by the discount rate and truncated, e.g. rate 25
		// gives (int)(10 × 0.75) = 7.
		int cost = (int)( 10 * ( 1 - rate / 100f ) );
		int coin = App.Coin;
		Tap( "/UIController/StoreMenuPanel/Item0/GoodsButton" );
		Assert.Equal( coin - cost, App.Coin );
		Assert.True( ShopData.IsDelivering( 0 ) );
		// Delivery ends after 61 s, and tapping the goods puts the stock on sale. After 30 s, 3
		// items have sold. After 31 s more the stock is gone: the shop has paid 20 coins in all
		// and the slot is back to eSetClerk.
		Host.Run( 61 );
		Assert.True( ShopData.IsFinishDelivering( 0 ) );
		OpenShop( "Item0/GoodsButton" );
		Assert.True( ShopData.IsOnSale( 0 ) );
		Host.Run( 30 );
		Assert.Equal( 3, ShopData.Sales[ 0 ] );
		Host.Run( 31 );
		Assert.Equal( coin - cost + 20, App.Coin );
		Assert.Equal( (int)FloorData.EItemStatus.eSetClerk, ShopData.ItemStatus[ 0 ] );
	}

	[Fact]
	public void ShortOfCoinsShowsThePopUp()
	{
		NewTower( true, "Residential", "Food" );
		Hire();
		// Adding the negative of the balance leaves exactly 0 coins, so the delivery tap must be
		// refused.
		App.AddCoin( -App.Coin, false, true );
		OpenShop( "Item0/GoodsButton" );
		Assert.False( PopUp.IsHidden );
		Assert.Equal( (int)UIStoreItemMenu.EPopUp.eCoinError, PopUp.No );
		Assert.Equal( (int)FloorData.EItemStatus.eSetClerk, ShopData.ItemStatus[ 0 ] );
	}

	[Fact]
	public void QuickDeliveryAndQuickSaleTakeJewelsAndSalesRaiseTheLevel()
	{
		NewTower( true, "Residential", "Food" );
		Hire();
		int jewel = App.Jewel;
		for( int round = 0; round < 2; round++ ) {
			// Each round is: one tap to deliver, a second tap for the quick-delivery pop-up and
			// Next, then the same two taps for a quick sale. Two rounds cost 4 jewels, 1 per quick
			// action, and the sales lift the shop to level 2.
			OpenShop( "Item0/GoodsButton" );
			OpenShop( "Item0/GoodsButton" );
			Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
			Assert.True( ShopData.IsFinishDelivering( 0 ) );
			OpenShop( "Item0/GoodsButton" );
			OpenShop( "Item0/GoodsButton" );
			Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
			Assert.Equal( 0, ShopData.Sales[ 0 ] );
		}
		Assert.Equal( jewel - 4, App.Jewel );
		Assert.Equal( 2, ShopData.Level );

		// With no jewels, the quick delivery is refused with eJewelError, and the item stays
		// delivering.
		App.AddJewel( -App.Jewel, 0, true );
		OpenShop( "Item0/GoodsButton" );
		OpenShop( "Item0/GoodsButton" );
		Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
		Assert.Equal( (int)UIStoreItemMenu.EPopUp.eJewelError, PopUp.No );
		Assert.True( ShopData.IsDelivering( 0 ) );
	}

	[Fact]
	public void DopingRaisesTensionOrRefuses()
	{
		NewTower( true, "Residential", "Food" );
		// With no clerk hired, doping is refused with a message.
		OpenShop( "DopingButton" );
		Assert.Equal( "There is no staff to boost.", PopUp.messageLabel.Text );
		Tap( "/UIController/PopUpMenu/Base/Button/BackButton" );
		// the crazy menu's slot, with no clerk of its own, given a mood sprite too
		GameObject crazy = GameObject.Find( "/UIController/StoreMenuPanel/Item3" );
		crazy.GetComponent<UIStoreItemMenu>().tension = SceneKit.Sprite( crazy, "Tension" );
		string key = Hire();
		int jewel = App.Jewel;
		OpenShop( "DopingButton" );
		// Next charges FloorDopingJewel, raises the clerk's tension to eHighMax and shows a 1.25
		// stock rate.
		Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
		Assert.Equal( (int)AvatarData.ETension.eHighMax, AvatarManager.GetAvatarData( key ).Tension );
		Assert.Equal( jewel - GameParameter.FloorDopingJewel, App.Jewel );
		Assert.Equal( "x1.25", FloorManager.GetFloorController( Shop ).GetItemStockRateText() );
		Tap( "/UIController/StoreMenuPanel/DopingButton" );
		Assert.Equal( "The staff are already full of energy.", PopUp.messageLabel.Text );
		// a refusal offers no Next to charge again
		Assert.False( EZInput.Tap( GameObject.Find( "/UIController/PopUpMenu/Base/Button/NextButton" ) ) );
		Assert.Equal( jewel - GameParameter.FloorDopingJewel, App.Jewel );
		// the boost is saved with the residents
		TestGame.Start();
		Assert.Equal( (int)AvatarData.ETension.eHighMax, AvatarManager.GetAvatarData( key ).Tension );
	}

	[Fact]
	public void DeleteAShopOrAnEmptyFlatAfterTheConfirm()
	{
		NewTower( true, "Residential", "Food" );
		string key = Hire();
		// After the confirm, the shop floor is empty and its clerk jobless. Tapping the empty
		// floor then opens the build menu for a rebuild with Shop as the current id.
		OpenShop( "DeleteButton" );
		Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
		Assert.True( FloorManager.GetFloorData( Shop ).IsEmpty() );
		Assert.True( AvatarManager.GetAvatarData( key ).IsJobless() );
		Tap( "/FloorManager/Floor2" );
		Assert.Equal( Shop, UIController.Instance.CurrentID );
		Assert.Equal( "Rebuild the floor", Text( "/UIController/BuildMenuPanel/Title" ) );

		NewTower( true, "Residential" );
		// An empty flat is deleted through the apartment menu's own DeleteButton and confirm.
		Tap( "/FloorManager/Floor1" );
		Tap( "/UIController/ApartmentMenuPanel/DeleteButton" );
		Tap( "/UIController/PopUpMenu/Base/Button/NextButton" );
		Assert.True( FloorManager.GetFloorData( Flat ).IsEmpty() );
	}

	[Fact]
	public void MoveAFloorForOneJewel()
	{
		NewTower( true, "Residential", "Food", "Retail" );
		int jewel = App.Jewel;
		OpenShop( "MoveFloorButton" );
		// Choosing Floor3 swaps the two floors' data: the shop goes to data 13 and the retail
		// floor to 12, for 1 jewel.
		Tap( "/FloorManager/Floor3" );
		Assert.Equal( "retail01", FloorManager.GetFloorData( Shop ).FloorId );
		Assert.Equal( "food01", FloorManager.GetFloorData( 13 ).FloorId );
		Assert.Equal( "Noodle Bar", Text( "/FloorManager/Floor3/FloorName" ) );
		// A floor's local y equals its number here, 3 for floor 3.
		Assert.Equal( 3f, GameObject.Find( "/FloorManager/Floor3" ).transform.localPosition.y );
		Assert.Equal( jewel - 1, App.Jewel );
	}

	[Fact]
	public void FloorsAndStockAreKeptOverARestart()
	{
		NewTower( true, "Residential", "Food" );
		string key = Hire();
		OpenShop( "Item0/GoodsButton" );
		int sales = ShopData.Sales[ 0 ];
		// Restarting reloads everything from the save, including the delivery in progress, its
		// sales, the clerk and the owner room's position above three floors.
		TestGame.Start();
		Host.Run( 0.2f );
		Assert.Equal( 3, FloorManager.FloorCount );
		Assert.True( ShopData.IsDelivering( 0 ) );
		Assert.Equal( sales, ShopData.Sales[ 0 ] );
		Assert.Equal( key, ShopData.WorkList[ 0 ] );
		Assert.Equal( "Noodle Bar", Text( "/FloorManager/Floor2/FloorName" ) );
		Assert.Equal( 4f, GameObject.Find( "/FloorManager/OwnerRoom" ).transform.localPosition.y );
	}
}
