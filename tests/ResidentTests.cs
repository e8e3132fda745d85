/*
 * Drives the resident features end to end through the test host. Each fact starts a fresh game in
 * a new data path, builds floors and adds residents, then either taps UI objects by hierarchy path
 * or calls the managers directly. It asserts on the managers' data and on the scene. The static
 * helpers share the singleton UIController, FloorManager and AvatarManager, so they only work
 * after TestGame.Start has run. Most taps and menu calls are followed by Host.Frame or Host.Run so
 * the UI can react before the assertions read it. Restart checks call TestGame.Start a second time
 * on the same data path and compare what was reloaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResidentTests
{
	/// <summary>
	/// Root of every UI path: menus, panels and pop-ups are found as children of the UIController
	/// object.
	/// </summary>
	const string UI = "/UIController/";

	static void Tap( string path )
	{
		TestGame.Tap( path, Host.FrameTime );
	}

	/// <summary>
	/// AvatarId is set before CallMenu so that a panel reading the current avatar, such as the
	/// dress-up panel, sees it when it opens. Passing null clears any id left by an earlier call.
	/// The frame afterwards lets the panel build its rows.
	/// </summary>
	static void Menu( string name, int id, string avatarId = null )
	{
		UIController.Instance.AvatarId = avatarId;
		UIController.Instance.CallMenu( name, id, true, false, true );
		Host.Frame();
	}

	// a new floor of that industry (a frame to start it); returns its floor number
	static int Build( int industryType )
	{
		// BuildFloor returns false when the floor cannot be built, so the assertion stops the test
		// here instead of returning a wrong floor number.
		Assert.True( FloorManager.Instance.BuildFloor( industryType ) );
		Host.Frame();
		// The newest floor is the last one counted from FloorOffset. For example, an offset of 5
		// with 3 floors gives floor 7.
		return FloorManager.FloorOffset + FloorManager.FloorCount - 1;
	}

	// residents of a new flat; while the staff tutorials run they have Food 9, 8, 7
	static string[] Residents( int flat, int count )
	{
		// Each AddAvatar moves one resident into the flat. The keys are read back from stayList,
		// so they come in stay order, which the sorting assertions rely on. The flat must be new,
		// or Take would return earlier residents first.
		for( int i = 0; i < count; i++ ) {
			Assert.True( AvatarManager.Instance.AddAvatar( flat ) );
		}
		return ( ( ResidentialFloorData )FloorManager.GetFloorData( flat ) ).stayList.Take( count ).ToArray();
	}

	static UIPopUpMenu PopUp
	{
		get { return UIController.Instance.popUpMenu; }
	}

	/// <summary>
	/// The index follows the list's child order, which is the order the tests assert as display
	/// order.
	/// </summary>
	static Transform Item( string list, int index )
	{
		return GameObject.Find( UI + list ).transform.GetChild( index );
	}

	// the flat menu lists residents, adds an NPC for jewels, refuses deleting with workers
	[Fact]
	public void FlatMenuAddsResidentsAndKeepsEmployedOnes()
	{
		// A fresh data path before Start keeps this fact from loading a save written by another
		// fact.
		TestGame.NewDataPath();
		TestGame.Start();
		int flat = Build( 0 );
		int shop = Build( 1 );
		ApplicationData app = ApplicationDataManager.AppData;
		int jewel = app.Jewel;
		// The empty flat's first row must open the add-resident panel rather than a resident's own
		// menu.
		Menu( "ApartmentMenuPanel", flat );
		Tap( UI + "ApartmentMenuPanel/Item0" );
		Assert.True( GameObject.Find( UI + "AddAvatarPanel" ).active );
		Tap( UI + "AddAvatarPanel/NPCButton" );
		Assert.Equal( 1, AvatarManager.AvatarCount );
		// the tutorial's first press is free, the next costs 3
		Assert.Equal( jewel, app.Jewel );
		string key = AvatarManager.AvatarDataList.Keys.First();
		// The only resident's key is also its object name, and that object must sit under the
		// floor object in the scene.
		Assert.NotNull( GameObject.Find( "/FloorManager/Floor1/" + key ) );
		// Reopening the flat menu rebuilds its rows, so Item0 now carries the resident's name.
		Menu( "ApartmentMenuPanel", flat );
		Assert.Equal( AvatarManager.GetAvatarData( key ).AvatarName, GameObject.Find( UI + "ApartmentMenuPanel/Item0/Name" ).GetComponent<SpriteText>().Text );
		Menu( "AddAvatarPanel", flat );
		Tap( UI + "AddAvatarPanel/NPCButton" );
		Assert.Equal( jewel - 3, app.Jewel );

		// Adding the negated balance brings the jewels to zero: with 12 jewels, AddJewel(-12)
		// leaves 0, so the next paid press cannot be afforded.
		app.AddJewel( -app.Jewel, 0, true );
		Menu( "AddAvatarPanel", flat );
		Tap( UI + "AddAvatarPanel/NPCButton" );
		// With no jewels a pop-up opens and the count stays at 2, so the third press added nobody.
		Assert.False( PopUp.IsHidden );
		Assert.Equal( 2, AvatarManager.AvatarCount );
		// Both the menu and the pop-up are closed so that the next Menu call starts from a clear
		// UI.
		UIController.Instance.EndMenu();
		PopUp.Hide( true );

		// Making the first resident the shop's clerk in slot 0 gives the flat an employed
		// resident.
		FloorManager.SetClerk( shop, 0, key );
		Menu( "ApartmentMenuPanel", flat );
		// The panel's DeleteButton handler is invoked by SendMessage instead of a tap on a button.
		GameObject.Find( UI + "ApartmentMenuPanel" ).SendMessage( "DeleteButton" );
		Assert.False( PopUp.IsHidden );
		// The pop-up opens with number 1 and the floor stays residential, so the flat was not
		// deleted.
		Assert.Equal( 1, PopUp.No );
		Assert.True( FloorManager.GetFloorData( flat ).IsResidential() );
	}

	// the clerk menu sorts by the shop's skill, jobless first; a tap hires
	[Fact]
	public void ClerkMenuSortsAndHires()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		int flat = Build( 0 );
		int shop = Build( 1 );
		int other = Build( 2 );
		// Three residents with Food 9, 8 and 7 in stay order, as the Residents helper describes.
		string[] keys = Residents( flat, 3 );
		// keys[1] and keys[2] tie on Retail 5, and only keys[2] has FavoriteIndustry 4, which
		// breaks that tie later. keys[0] has the lowest Retail.
		AvatarManager.GetAvatarData( keys[0] ).Retail = 2;
		AvatarManager.GetAvatarData( keys[1] ).Retail = 5;
		AvatarManager.GetAvatarData( keys[2] ).Retail = 5;
		AvatarManager.GetAvatarData( keys[2] ).FavoriteIndustry = 4;
		// keys[0] gets a job at the third floor, so it is the only employed resident and must sort
		// last.
		FloorManager.SetClerk( other, 0, keys[0] );

		// Tapping the shop's floor object opens its store menu; the first slot's avatar button
		// then opens the clerk list.
		Tap( "/FloorManager/Floor2" );
		Tap( UI + "StoreMenuPanel/Item0/AvatarButton" );
		// One second of run time lets the clerk list fill before Order reads it.
		Host.Run( 1f );
		// Reads the avatar keys of the list rows in their child order.
		string[] Order()
		{
			Transform list = GameObject.Find( UI + "ClerkMenuPanel/List" ).transform;
			return Enumerable.Range( 0, list.childCount ).Select( i => list.GetChild( i ).GetComponent<UIAvatarItemMenu>().AvatarId ).ToArray();
		}
		// Food 9 (employed), 8, 7: the jobless come first
		Assert.Equal( new[] { keys[1], keys[2], keys[0] }, Order() );
		Tap( UI + "ClerkMenuPanel/Sort/Retail" );
		Host.Run( 1f );
		// Retail 5 and 5: the favourite first
		Assert.Equal( new[] { keys[2], keys[1], keys[0] }, Order() );

		// The first row is now keys[2]. Tapping it hires that resident for the shop and closes the
		// menus.
		EZInput.Tap( Item( "ClerkMenuPanel/List", 0 ).gameObject );
		Host.Frame();
		Assert.False( UIController.Instance.IsOpenMenu() );
		// The hire is checked three ways: the data's WorkFloor, the shop's WorkList, and the
		// avatar object reparented under the shop floor.
		Assert.Equal( shop, AvatarManager.GetAvatarData( keys[2] ).WorkFloor );
		Assert.Equal( keys[2], ( ( CommercialFloorData )FloorManager.GetFloorData( shop ) ).WorkList[0] );
		Assert.Same( FloorManager.GetFloorTransform( shop ), AvatarManager.GetAvatar( keys[2] ).transform.parent );
		// The reopened store menu must show the new clerk in slot 0.
		Menu( "StoreMenuPanel", shop );
		Assert.Equal( keys[2], GameObject.Find( UI + "StoreMenuPanel/Item0/Avatar" ).GetComponent<UIAvatar>().avatar.Key );
	}

	// the AvatarManager's calls on avatars, rent and tension
	[Fact]
	public void AvatarManagerCallsActOnResidents()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		int flat = Build( 0 );
		string[] keys = Residents( flat, 2 );
		// CreateAvatar(true, 0) makes an avatar that is not counted as a resident: AvatarCount
		// stays at the two residents. It starts on the ride animation and reaches the elevator
		// within 1.5 seconds.
		GameObject passer = AvatarManager.CreateAvatar( true, 0 );
		Assert.Equal( "ride", passer.GetComponent<AvatarController>().AnimationName );
		Assert.Equal( 2, AvatarManager.AvatarCount );
		Host.Run( 1.5f );
		Assert.True( passer.GetComponent<AvatarController>().IsInElevator );
		GameObject vip = AvatarManager.CreateVIP( "Jeweler", false );
		Assert.Equal( VIPLibrary.GetData( "Jeweler" ).HeadId, vip.GetComponent<AvatarController>().head.CurrentSpriteName );
		// An unknown VIP name yields null rather than an object.
		Assert.Null( AvatarManager.CreateVIP( "Nobody", false ) );
		AvatarController visitor = AvatarManager.Instance.CreateVisitor( "goods_ramen", false );
		Assert.Equal( "goods_ramen", visitor.goods.CurrentSpriteName );
		// After VisitSeconds plus half a second the visitor must be gone, either destroyed
		// (Unity's null comparison) or deactivated.
		Host.Run( AvatarController.VisitSeconds + 0.5f );
		Assert.True( visitor == null || !visitor.gameObject.active );

		// The lot is the floor object at FloorOffset, and ChangeFloor reparents keys[0] under it.
		Transform lot = FloorManager.GetFloorTransform( FloorManager.FloorOffset );
		AvatarManager.ChangeFloor( keys[0], 3, lot );
		Assert.Same( lot, AvatarManager.GetAvatar( keys[0] ).transform.parent );
		// The expected rent is worked out from the flat number. For a flat numbered 12 it is 2 *
		// 50 * 2 = 200.
		Assert.Equal( ( flat - 10 ) * 50 * 2, AvatarManager.CalcHouseRent() );

		// FloorTensionUp lifts both residents of the flat to eHighMax. AllTensionDown brings every
		// resident to eHigh, and AllSuperHighTension puts them all back at eHighMax.
		AvatarManager.FloorTensionUp( flat );
		Assert.Equal( 2, AvatarManager.CountTension( ( int )AvatarData.ETension.eHighMax ) );
		AvatarManager.AllTensionDown();
		Assert.Equal( 2, AvatarManager.CountTension( ( int )AvatarData.ETension.eHigh ) );
		AvatarManager.AllSuperHighTension();
		Assert.Equal( 2, AvatarManager.CountTension( ( int )AvatarData.ETension.eHighMax ) );

		// RemoveAvatar drops the data as well, so the key looks up null and the count falls to 1.
		AvatarManager.RemoveAvatar( keys[1] );
		Assert.Null( AvatarManager.GetAvatarData( keys[1] ) );
		Assert.Equal( 1, AvatarManager.AvatarCount );
	}

	// residents, flats and jobs after a restart
	[Fact]
	public void ResidentsAreRestored()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		int flat = Build( 0 );
		int shop = Build( 1 );
		string[] keys = Residents( flat, 2 );
		// The shop's clerk list is opened directly and its second row tapped. This hires whichever
		// resident sorts second, so the clerk's key is found afterwards by its job.
		Menu( "ClerkMenuPanel", shop );
		Host.Run( 1f );
		EZInput.Tap( Item( "ClerkMenuPanel/List", 1 ).gameObject );
		Host.Frame();
		string clerk = AvatarManager.AvatarDataList.Values.First( a => !a.IsJobless() ).DataKey;
		// Name and head sprite are taken before the restart, to be compared with the reloaded
		// resident.
		string head = AvatarManager.GetAvatarController( keys[0] ).head.CurrentSpriteName;
		string name = AvatarManager.GetAvatarData( keys[0] ).AvatarName;

		// A second Start on the same data path reloads the saved game.
		TestGame.Start();
		Assert.Equal( 2, AvatarManager.AvatarCount );
		Assert.Equal( keys, ( ( ResidentialFloorData )FloorManager.GetFloorData( flat ) ).stayList.Take( 2 ) );
		Assert.Equal( shop, AvatarManager.GetAvatarData( clerk ).WorkFloor );
		Assert.Same( FloorManager.GetFloorTransform( shop ), AvatarManager.GetAvatar( clerk ).transform.parent );
		Assert.Equal( name, AvatarManager.GetAvatarData( keys[0] ).AvatarName );
		Assert.Equal( head, AvatarManager.GetAvatarController( keys[0] ).head.CurrentSpriteName );
	}

	// a resident whose flat was cleared does not come back
	[Fact]
	public void ResidentOfClearedFlatIsNotRestored()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		int flat = Build( 0 );
		Residents( flat, 1 );
		// The flat is cleared while the resident still lives there, so the save must no longer
		// hold that resident.
		FloorManager.Instance.ClearFloor( flat );
		TestGame.Start();
		Assert.Equal( 0, AvatarManager.AvatarCount );
	}

	// a generated resident's family and given names share one culture and make its key
	[Fact]
	public void GeneratedNamesShareCulture()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		// A fixed seed makes the five generated names the same on every run.
		Host.Seed( 7 );
		foreach( string key in Residents( Build( 0 ), 5 ) ) {
			AvatarData a = AvatarManager.GetAvatarData( key );
			Assert.Equal( a.LastNameId + a.FirstNameId, key );
			Assert.Equal( AvatarLibrary.GetAvatarName( a.LastNameId ).NameCul, AvatarLibrary.GetAvatarName( a.FirstNameId ).NameCul );
		}
	}

	// the mood steps back toward normal with time
	[Fact]
	public void TensionFallsBackToNormal()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		// A bare AvatarData that was never added to a manager is enough, because UpdateTension
		// compares TensionTime with FloorManager.Now.
		AvatarData a = new AvatarData();
		a.SuperHighTension();
		// One second past a single step takes the super-high mood down to eHigh.
		a.TensionTime = FloorManager.Now.AddSeconds( -AvatarData.TensionStepSeconds - 1 );
		a.UpdateTension();
		Assert.Equal( ( int )AvatarData.ETension.eHigh, a.Tension );
		// A time five steps back must bring the mood all the way to eNormal.
		a.TensionTime = FloorManager.Now.AddSeconds( -5 * AvatarData.TensionStepSeconds );
		a.UpdateTension();
		Assert.Equal( ( int )AvatarData.ETension.eNormal, a.Tension );
	}

	/// <summary>
	/// Starts a fresh game with one resident and opens the dress-up panel for it, with menu id 0
	/// and the resident passed as AvatarId. It then taps a part-type button: partsType 1 to 4 picks
	/// Head, Body, Accessories or Weapon from the array, and index 0 holds an empty name.
	/// </summary>
	static string DressUp( int partsType )
	{
		TestGame.NewDataPath();
		TestGame.Start();
		string key = Residents( Build( 0 ), 1 )[0];
		Menu( "DressupMenuPanel", 0, key );
		Tap( UI + "DressupMenuPanel/" + new[] { "", "Head", "Body", "Accessories", "Weapon" }[partsType] );
		return key;
	}

	/// <summary>
	/// The jewel-price text of a parts row; owned parts show an empty text.
	/// </summary>
	static string Price( int index )
	{
		return Item( "DressupPartsPanel/PartsList", index ).Find( "JewelNum" ).GetComponent<SpriteText>().Text;
	}

	// the parts list of a type: listed prices, owned parts without price
	[Fact]
	public void PartsPanelListsPricedAndOwnedParts()
	{
		DressUp( 4 );
		// There are four weapon rows: two owned ones with no price, then prices 7 and 25. The
		// fourth row's preview shows w004 in its left-hand weapon sprite.
		Assert.Equal( 4, GameObject.Find( UI + "DressupPartsPanel/PartsList" ).transform.childCount );
		Assert.Equal( new[] { "", "", "7", "25" }, Enumerable.Range( 0, 4 ).Select( Price ).ToArray() );
		Assert.Equal( "w004", Item( "DressupPartsPanel/PartsList", 3 ).Find( "Avatar/WeaponL" ).GetComponent<tk2dSprite>().CurrentSpriteName );
	}

	// fitting an owned part, buying a priced one (the bought part is fitted)
	[Fact]
	public void PartsAreFittedAndBought()
	{
		DressUp( 1 );
		// The preview avatar's head sprite, read after each tap to see which part is fitted.
		tk2dSprite head = GameObject.Find( UI + "DressupPartsPanel/Avatar" ).GetComponentInChildren<AvatarController>().head;
		// Row 1 holds an owned part, so a single tap fits h002 without any pop-up.
		EZInput.Tap( Item( "DressupPartsPanel/PartsList", 1 ).gameObject );
		Host.Frame();
		Assert.Equal( "h002", head.CurrentSpriteName );
		ApplicationData app = ApplicationDataManager.AppData;
		int jewel = app.Jewel;
		// Row 3 is priced, so the tap opens a pop-up. Its NextButton confirms the purchase, which
		// takes 5 jewels and fits h004.
		EZInput.Tap( Item( "DressupPartsPanel/PartsList", 3 ).gameObject );
		Host.Frame();
		Assert.False( PopUp.IsHidden );
		Tap( UI + "PopUpMenu/Base/Button/NextButton" );
		Assert.Equal( jewel - 5, app.Jewel );
		Assert.Equal( "h004", head.CurrentSpriteName );
		Assert.True( AvatarPartsManager.Instance.IsBuyParts( "h004" ) );
		Assert.Equal( "", Price( 3 ) );

		// With zero jewels, confirming row 4 leads to pop-up number 1 instead of a purchase. h005
		// stays unbought and the head keeps h004.
		app.AddJewel( -app.Jewel, 0, true );
		EZInput.Tap( Item( "DressupPartsPanel/PartsList", 4 ).gameObject );
		Host.Frame();
		Tap( UI + "PopUpMenu/Base/Button/NextButton" );
		Assert.False( PopUp.IsHidden );
		Assert.Equal( 1, PopUp.No );
		Assert.False( AvatarPartsManager.Instance.IsBuyParts( "h005" ) );
		Assert.Equal( "h004", head.CurrentSpriteName );
	}

	// decide closes the panel; the resident wears the part, also after a restart
	[Fact]
	public void DecidedPartIsWornAndSaved()
	{
		// In the accessories list, row 1 puts a002 into the DecoB slot.
		string key = DressUp( 3 );
		EZInput.Tap( Item( "DressupPartsPanel/PartsList", 1 ).gameObject );
		Host.Frame();
		GameObject panel = GameObject.Find( UI + "DressupPartsPanel" );
		// DecideButton closes the panel and writes the part into both the resident's data and its
		// sprite, which must survive the restart below.
		Tap( UI + "DressupPartsPanel/DecideButton" );
		Assert.False( panel.active );
		Assert.Equal( "a002", AvatarManager.GetAvatarData( key ).DecoB );
		Assert.Equal( "a002", AvatarManager.GetAvatarController( key ).decoB.CurrentSpriteName );

		TestGame.Start();
		Assert.Equal( "a002", AvatarManager.GetAvatarData( key ).DecoB );
		Assert.Equal( "a002", AvatarManager.GetAvatarController( key ).decoB.CurrentSpriteName );
	}
}
