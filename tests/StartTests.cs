/*
 * Checks game start and the shared parts around it: a new game's saved values and their reload,
 * the libraries' lookups on the shipped tables, jewel spending through the elevator menu, tutorial
 * progress, and the UIController's menu stack and pop-up. Each fact calls TestGame.NewDataPath and
 * then TestGame.Start. Restart checks call Start again on the same path, so whatever they assert
 * afterwards came from the save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	// a new game is created and saved; a second start restores it
	[Fact]
	public void NewGameIsSavedAndRestored()
	{
		string path = TestGame.NewDataPath();
		TestGame.Start();
		ApplicationData data = ApplicationDataManager.AppData;
		Assert.Equal( GameParameter.StartCoin, data.Coin );
		Assert.Equal( GameParameter.StartJewel, data.Jewel );
		Assert.Equal( 1, data.ElvLevel );
		Assert.True( ShopLibrary.Count > 0 );
		// Start must have written the database file under the new data path.
		Assert.True( System.IO.File.Exists( System.IO.Path.Combine( path, "Database", "GameTables.MiscellEntity.GameTables.esqo" ) ) );
		Assert.NotNull( GameObject.Find( "/UIController/PopUpMenu" ).GetComponent<UIPopUpMenu>() );
		// These changes are what the restart must bring back: StartCoin - 300 and StartJewel + 5.
		data.AddCoin( -300, false, true );
		data.AddJewel( 5, 0, true );

		TestGame.Start();
		ApplicationData restored = ApplicationDataManager.AppData;
		// NotSame shows that the restart made a new ApplicationData instead of keeping the old
		// object.
		Assert.NotSame( data, restored );
		Assert.Equal( GameParameter.StartCoin - 300, restored.Coin );
		Assert.Equal( GameParameter.StartJewel + 5, restored.Jewel );
	}

	// the libraries' lookups on the shipped tables
	[Fact]
	public void LibrariesLookUpTheTables()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		Assert.Equal( 2, ShopLibrary.GetFloorTypeMax( 1 ) );
		ShopData food = ShopLibrary.GetData( "food01" );
		Assert.Equal( 1, food.IndustryType );
		Assert.Equal( "none", ShopLibrary.GetData( "nothing" ).id );
		Assert.Equal( "food01", ShopLibrary.GetCrazyMenu( "Hell Ramen" ).ShopId );
		Assert.Equal( "food01", ShopLibrary.GetDataForCrazyMenuName( "Hell Ramen" ).id );

		RivalTowerData rival = RivalTowerLibrary.GetData( 2 );
		Assert.Same( rival, RivalTowerLibrary.GetData( "rival tower two" ) );
		Assert.Same( rival, RivalTowerLibrary.GetDataForTreasureName( "Lover002" ) );
		// index is passed by ref and comes back as 1 for this crazy-menu name.
		int index = -1;
		Assert.Same( rival, RivalTowerLibrary.GetDataForCrazyMenuName( "Hand of God", ref index ) );
		Assert.Equal( 1, index );
		Assert.Equal( 8, RivalTowerLibrary.GetTotalCrazyMenuNum() );
		Assert.Equal( 2, rival.hour );
		Assert.Equal( 30, rival.minute );
		// The float rate is compared to three decimal places.
		Assert.Equal( 1.5f, rival.GetSuccessRate( 30, 50 ), 3 );
		// Only the range 24 to 36 is checked for GetUseCrazy.
		int use = rival.GetUseCrazy();
		Assert.InRange( use, 24, 36 );
		// GetName follows GAME_LANGUAGE at the time of the call. English is set last, and the
		// variable stays set for the rest of the process.
		System.Environment.SetEnvironmentVariable( "GAME_LANGUAGE", "Japanese" );
		Assert.Equal( "ライバルタワー弐", rival.GetName() );
		System.Environment.SetEnvironmentVariable( "GAME_LANGUAGE", "English" );
		Assert.Equal( "Rival Tower Two", rival.GetName() );

		Assert.Equal( "Lover One", VIPLibrary.GetData( "Lover001" ).AvatarNameE );
		Assert.Null( VIPLibrary.GetData( "Nobody" ) );
		Assert.Equal( "t_Slothowto", TutorialLibrary.GetData( 22 ).DataKey );
		Assert.Equal( 22, TutorialLibrary.GetData( "t_Slothowto" ).Id );

		// title and msg are passed by ref. A known key writes the title and returns its jewels; an
		// unknown key returns 0 and leaves the title as it was.
		string title = "keep", msg = "keep";
		Assert.Equal( 3, SNSFeedLibrary.GetTextAndJewel( "RankUp", ref title, ref msg ) );
		Assert.Equal( "Rank up", title );
		title = "keep";
		Assert.Equal( 0, SNSFeedLibrary.GetTextAndJewel( "Unknown", ref title, ref msg ) );
		Assert.Equal( "keep", title );
	}

	// a second load of the feed and VIP tables replaces their entries; a VIP wears each
	// decoration where its column puts it
	[Fact]
	public void LibrariesLoadAgainAndVipDecorationsKeepTheirPlaces()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		// The table row is edited in place before the libraries load again, so the reload picks up
		// these decoration columns.
		System.Collections.Hashtable row = BriterenDataTableManager.Instance.GetTableFromID( "VIPDataTable", "Doctor" );
		row["mDecoH"] = "a001";
		row["mDecoB"] = "a002";
		try {
			// New library components are loaded again, replacing the entries loaded at start.
			GameObject libraries = new GameObject( "Libraries" );
			libraries.AddComponent<SNSFeedLibrary>().Load();
			libraries.AddComponent<VIPLibrary>().Load();
			AvatarController vip = AvatarManager.CreateVIP( "Doctor", true ).GetComponent<AvatarController>();
			Assert.Equal( "a001", vip.decoH.CurrentSpriteName );
			Assert.Equal( "a002", vip.decoB.CurrentSpriteName );
		}
		finally {
			// The finally block empties the columns and reloads VIPLibrary even when an assertion
			// fails, so the VIP entries no longer carry the test decorations.
			row["mDecoH"] = string.Empty;
			row["mDecoB"] = string.Empty;
			new GameObject( "Libraries" ).AddComponent<VIPLibrary>().Load();
		}
	}

	// spending jewels through the elevator upgrade menu
	[Fact]
	public void JewelsAreCheckedSpentAndSaved()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		ApplicationData data = ApplicationDataManager.AppData;
		UIPopUpMenu popup = UIController.Instance.popUpMenu;
		// The first upgrade costs 25 and raises the level to 2.
		BuyElevator();
		Assert.Equal( GameParameter.StartJewel - 25, data.Jewel );
		Assert.Equal( 2, data.ElvLevel );
		// the next level costs 100: refused, the shortage pop-up comes instead
		BuyElevator();
		Assert.False( popup.IsHidden );
		Assert.Equal( "Not enough jewels", popup.titleLabel.Text );
		Assert.Equal( GameParameter.StartJewel - 25, data.Jewel );
		Assert.Equal( 2, data.ElvLevel );

		TestGame.Start();
		Assert.Equal( GameParameter.StartJewel - 25, ApplicationDataManager.AppData.Jewel );
		Assert.Equal( 2, ApplicationDataManager.AppData.ElvLevel );
	}

	/// <summary>
	/// Opens the elevator menu, taps buy, then confirms on the pop-up's NextButton, with one frame
	/// after each tap for the UI to react.
	/// </summary>
	static void BuyElevator()
	{
		UIController.Instance.CallMenu( "ElvMenuPanel", 0, true, false, true );
		Assert.True( EZInput.Tap( GameObject.Find( "/UIController/ElvMenuPanel/Menu/BuyButton" ) ) );
		Host.Frame();
		Assert.True( EZInput.Tap( GameObject.Find( "/UIController/PopUpMenu/Base/Button/NextButton" ) ) );
		Host.Frame();
	}

	// a tutorial started, ended and finished is remembered after a restart
	[Fact]
	public void FinishedTutorialIsRemembered()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		TutorialManager tm = TutorialManager.Instance;
		// a new tower shows the first help; another waits until it ends
		Assert.True( tm.IsCurrentHelp( "t_ApartmentA" ) );
		tm.StartTutorial( "t_Clerk" );
		Assert.False( tm.IsCurrentHelp( "t_Clerk" ) );
		tm.EndTutorial();
		tm.StartTutorial( "t_Clerk" );
		Assert.True( tm.IsCurrentHelp( "t_Clerk" ) );
		Assert.False( tm.IsHiddenWindow );
		Assert.Equal( "Choose a resident to work here.", tm.messageLabel.Text );
		// Ending the tutorial hides the window and marks t_Clerk finished.
		tm.EndTutorial();
		Assert.False( tm.IsCurrentHelp( "t_Clerk" ) );
		Assert.True( tm.IsHiddenWindow );
		Assert.True( TutorialManager.IsFinish( "t_Clerk" ) );
		TutorialManager.Finish( "t_Staff1" );
		TutorialManager.Finish( string.Empty );

		TestGame.Start();
		Assert.True( TutorialManager.IsFinish( "t_Clerk" ) );
		Assert.True( TutorialManager.IsFinish( "t_Staff1" ) );
		Assert.False( TutorialManager.IsFinish( "t_Staff2" ) );
		// With only these ids finished, the business tutorial does not count as finished.
		Assert.False( TutorialManager.IsFinishBusinessTutorial() );
		// a finished step is not shown again
		TutorialManager.Instance.StartTutorial( "t_Clerk" );
		Assert.False( TutorialManager.Instance.IsCurrentHelp( "t_Clerk" ) );
	}

	// a letter-only step finishes when its letter is closed, and its Next starts
	[Fact]
	public void ClosingALetterOnlyStepStartsTheNext()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		// The tutorial running at start is ended first, so StartTutorial can show t_Sellstart.
		TutorialManager.Instance.EndTutorial();
		TutorialManager.Instance.StartTutorial( "t_Sellstart" );
		Assert.True( EZInput.Tap( GameObject.Find( "/TutorialManager/Window/CloseButton" ) ) );
		Host.Frame();
		Assert.True( TutorialManager.IsFinish( "t_Sellstart" ) );
		Assert.True( TutorialManager.Instance.IsCurrentHelp( "t_Slothowto" ) );
	}

	// a panel the scene lacks is logged, not thrown; the pop-up buttons reach the listener
	[Fact]
	public void MissingPanelIsLoggedAndPopUpCallsItsListener()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		UIController ui = UIController.Instance;
		// Calling a panel the scene lacks leaves no menu open.
		ui.CallMenu( "NoSuchPanel", 3, true, false, true );
		Assert.False( ui.IsOpenMenu() );

		Listener listener = new GameObject( "Listener" ).AddComponent<Listener>();
		// InsufficientJewel(7, listener) opens the pop-up with number 7 and hands its buttons to
		// the listener.
		UIPopUpMenu popup = UIController.InsufficientJewel( 7, listener );
		Assert.False( popup.IsHidden );
		Assert.Equal( 7, popup.No );
		Assert.Equal( "Not enough jewels", popup.titleLabel.Text );
		// The Next tap reaches Listener.TapPopUpNextButton, which hides the pop-up.
		// GameObject.Find skips inactive objects, so the hidden button can no longer be found by
		// path.
		Assert.True( EZInput.Tap( GameObject.Find( "/UIController/PopUpMenu/Base/Button/NextButton" ) ) );
		Host.Frame();
		Assert.Equal( "next", listener.tapped );
		Assert.True( popup.IsHidden );
		Assert.Null( GameObject.Find( "/UIController/PopUpMenu/Base/Button/NextButton" ) );
	}

	// a stacked menu returns with its own id; a menu called without stacking ends the others
	[Fact]
	public void MenusStackReturnAndEnd()
	{
		TestGame.NewDataPath();
		TestGame.Start();
		UIController ui = UIController.Instance;
		// Found through transform.Find because GameObject.Find skips inactive objects, and the
		// panel has to be checked again while inactive.
		GameObject entrance = GameObject.Find( "/UIController" ).transform.Find( "EntranceMenuPanel" ).gameObject;
		ui.CallMenu( "EntranceMenuPanel", 3, true, false, true );
		// Stacking the elevator menu hides the entrance panel and makes 7 the current id.
		ui.CallMenu( "ElvMenuPanel", 7, true, false, true );
		Assert.False( entrance.active );
		Assert.Equal( 7, ui.CurrentID );
		// The close button ends the top menu and returns to the entrance panel with its own id, 3.
		Assert.True( EZInput.Tap( GameObject.Find( "/UIController/CloseButton" ) ) );
		Host.Frame();
		Assert.True( entrance.active );
		Assert.Null( GameObject.Find( "/UIController/ElvMenuPanel" ) );
		Assert.Equal( 3, ui.CurrentID );
		ui.CallMenu( "SlotMenuPanel", 1, false, false, true );
		Assert.False( entrance.active );
		ui.EndMenu();
		Assert.False( ui.IsOpenMenu() );
		Assert.Null( GameObject.Find( "/UIController/CloseButton" ) );
	}

	/// <summary>
	/// Takes the pop-up's Next button through a method named TapPopUpNextButton. It records the tap
	/// and hides the pop-up.
	/// </summary>
	class Listener : MonoBehaviour
	{
		public string tapped;

		protected void TapPopUpNextButton()
		{
			tapped = "next";
			UIController.Instance.popUpMenu.Hide( true );
		}
	}
}
