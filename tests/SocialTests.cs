/*
 * Checks adding residents from social friend lists. Each fact reads its friends from a JSON file
 * named by the SOCIAL_FRIENDS_FILE environment variable. The constructor creates that file empty,
 * and Friends rewrites it before the add panel is opened. xUnit builds a new instance per fact, so
 * each fact gets its own data path, the listed tutorials finished and one new residential floor in
 * floor. Facts open the add panel, pick a network, then read the list rows and the paging buttons
 * back from the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Twitter and Facebook friends as residents, through the sign-in stand-in.
public class SocialTests
{
	readonly int floor;

	public SocialTests()
	{
		string data = TestGame.NewDataPath();
		string file = Path.Combine( data, "friends.json" );
		// The variable is set before Start and the file holds an empty object, so no network has
		// friends until Friends is called.
		Environment.SetEnvironmentVariable( "SOCIAL_FRIENDS_FILE", file );
		File.WriteAllText( file, "{}" );
		TestGame.Start();
		Host.Run( 0.2f );
		// These tutorial ids are marked finished so that every fact begins past them.
		foreach( string id in new[] { "t_Slotresident", "t_Staff1", "t_Staff2", "t_Staff3", "t_ResidentcallB", "t_ResidentcallC", "t_SnsfriendA" } ) {
			TutorialManager.Finish( id );
		}
		FloorManager.Instance.BuildFloor( (int)FloorData.EIndustryType.eResidential );
		// The floor just built is the last one counted from FloorOffset.
		floor = FloorManager.FloorOffset + FloorManager.FloorCount - 1;
	}

	static void Friends( int twitter, int facebook )
	{
		// Builds a JSON array of n friends. list("tw", 2) gives [{"id":"tw0","name":"tw
		// 0"},{"id":"tw1","name":"tw 1"}], and n = 0 gives [].
		Func<string, int, string> list = ( p, n ) => "[" + string.Join( ",", Enumerable.Range( 0, n ).Select( i => "{\"id\":\"" + p + i + "\",\"name\":\"" + p + " " + i + "\"}" ) ) + "]";
		// The file is rewritten whole, replacing both networks' lists.
		File.WriteAllText( Environment.GetEnvironmentVariable( "SOCIAL_FRIENDS_FILE" ), "{\"twitter\":" + list( "tw", twitter ) + ",\"facebook\":" + list( "fb", facebook ) + "}" );
	}

	void OpenAdd()
	{
		// Ending any open menu first leaves the add panel as the only one, and the short run lets
		// it appear.
		UIController.Instance.EndMenu();
		UIController.Instance.CallMenu( "AddAvatarPanel", floor, true, false, true );
		Host.Run( 0.2f );
	}

	static void Tap( string path )
	{
		TestGame.Tap( path, 1f );
	}

	const string List = "/UIController/AddAvatarListPanel/";

	static string[] Rows()
	{
		// Row name texts in child order, which is the displayed order.
		return GameObject.Find( List + "UIListView/FriendList" ).transform.Cast<Transform>()
			.Select( t => t.Find( "NameLabel" ).GetComponent<SpriteText>().Text ).ToArray();
	}

	static bool Shown( string button )
	{
		return !GameObject.Find( List + "Base/" + button ).GetComponent<UIButton>().IsHidden();
	}

	static string[] Names( string p, int from, int to )
	{
		// from is inclusive and to is exclusive: Names("tw", 20, 23) gives "tw 20", "tw 21", "tw
		// 22".
		return Enumerable.Range( from, to - from ).Select( i => p + " " + i ).ToArray();
	}

	[Fact]
	public void LoggedOutNetworkStartsLogInThenOpensItsList()
	{
		Friends( 3, 2 );
		OpenAdd();
		Tap( "/UIController/AddAvatarPanel/TwitterButton" );
		// Tapping the Twitter button logs in to Twitter only and opens its list.
		Assert.True( TwitterAndroid.isLoggedIn() );
		Assert.False( FacebookAndroid.isSessionValid() );
		Assert.Equal( Names( "tw", 0, 3 ), Rows() );

		OpenAdd();
		Tap( "/UIController/AddAvatarPanel/FacebookButton" );
		Assert.True( FacebookAndroid.isSessionValid() );
		Assert.Equal( Names( "fb", 0, 2 ), Rows() );
	}

	[Fact]
	public void TenFriendsAPageSwitchingNetworkAndNoneLabel()
	{
		// 23 friends split into pages of ten: 0–9, 10–19 and 20–22. Next is hidden on the last
		// page and Back on the first.
		Friends( 23, 0 );
		TwitterAndroid.showLoginDialog();
		FacebookAndroid.login();
		OpenAdd();
		Tap( "/UIController/AddAvatarPanel/TwitterButton" );
		Assert.Equal( Names( "tw", 0, 10 ), Rows() );
		Assert.True( Shown( "NextButton" ) );
		Assert.False( Shown( "BackButton" ) );
		Tap( List + "Base/NextButton" );
		Assert.Equal( Names( "tw", 10, 20 ), Rows() );
		Assert.True( Shown( "BackButton" ) );
		Tap( List + "Base/NextButton" );
		Assert.Equal( Names( "tw", 20, 23 ), Rows() );
		Assert.False( Shown( "NextButton" ) );
		Tap( List + "Base/BackButton" );
		Assert.Equal( Names( "tw", 10, 20 ), Rows() );

		Tap( List + "Base/FacebookButton" );
		// Facebook has no friends here, so the list is empty and the none label shows. Switching
		// back opens Twitter at its first page again.
		Assert.Empty( Rows() );
		Assert.Equal( LanguageLibrary.GetText( "NoneFriendLabel" ), GameObject.Find( List + "UIListView/NoFriendLabel" ).GetComponent<SpriteText>().Text );
		Tap( List + "Base/TwitterButton" );
		Assert.Equal( Names( "tw", 0, 10 ), Rows() );
	}

	[Fact]
	public void TappedFriendBecomesResidentForTwoJewels()
	{
		Friends( 2, 0 );
		TwitterAndroid.showLoginDialog();
		OpenAdd();
		Tap( "/UIController/AddAvatarPanel/TwitterButton" );
		int jewel = ApplicationDataManager.AppData.Jewel;
		// Tapping the first row makes tw0 a resident of floor for 2 jewels and closes the menu.
		Tap( List + "UIListView/FriendList/FriendTower(Clone)" );
		AvatarData resident = AvatarManager.GetAvatarData( "tw0" );
		Assert.Equal( "tw0", resident.TwitterId );
		Assert.Equal( floor, resident.InvolvedFloor );
		Assert.Equal( "sns_twitter", AvatarManager.GetAvatarController( "tw0" ).transform.Find( "SNS" ).GetComponent<tk2dSprite>().CurrentSpriteName );
		Assert.Equal( jewel - 2, ApplicationDataManager.AppData.Jewel );
		Assert.False( UIController.Instance.IsOpenMenu() );
	}

	[Fact]
	public void ShortOfJewelsOrNoFriendLeftOpensPopUps()
	{
		Friends( 1, 0 );
		TwitterAndroid.showLoginDialog();
		OpenAdd();
		Tap( "/UIController/AddAvatarPanel/TwitterButton" );
		// The jewel balance is set through the database's miscellaneous row, here to 1, below the
		// 2 a friend costs.
		CrazyTowerDatabaseHelper.Instance.SelectMiscell().jewel = 1;
		Tap( List + "UIListView/FriendList/FriendTower(Clone)" );
		Assert.Equal( LanguageLibrary.GetText( PopUpLibrary.GetData( "InsufficientJewel" ).Text ), UIController.Instance.popUpMenu.messageLabel.Text );
		Assert.Null( AvatarManager.GetAvatarData( "tw0" ) );

		// the friend moved in meanwhile
		CrazyTowerDatabaseHelper.Instance.SelectMiscell().jewel = 10;
		Tap( "/UIController/PopUpMenu/Base/Button/BackButton" );
		Assert.True( AvatarManager.Instance.AddAvatar( floor, true, false, "tw0" ) );
		Tap( List + "UIListView/FriendList/FriendTower(Clone)" );
		Assert.Equal( LanguageLibrary.GetText( PopUpLibrary.GetData( "NoMoreTwitterFriend" ).Text ), UIController.Instance.popUpMenu.messageLabel.Text );
		Assert.Equal( 10, ApplicationDataManager.AppData.Jewel );
	}
}
