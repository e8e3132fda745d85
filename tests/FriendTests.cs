/*
 * These tests cover save uploads, restores and friends' towers against an in-process GameServer
 * whose files sit in a temporary serverDir. The constructor picks a free port on the host of the
 * configured save URL, starts the server there and points GAME_SERVER_URL at it; Dispose stops it.
 * Friend plays and uploads a small tower under a name. Player starts the player's game and writes
 * its friends list straight into serverDir/friends. The Facts then tap through menus and check
 * pop-ups, list rows and files on both sides.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

// Save files and friends' towers over the server stand-in, run in-process.
public class FriendTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each Fact, so every test has its own server and directory.
	/// </summary>
	readonly GameServer server = new GameServer();
	/// <summary>
	/// The "N" format gives 32 hex digits with no hyphens, making the directory name unique per
	/// instance.
	/// </summary>
	readonly string serverDir = Path.Combine( Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString( "N" ) );
	/// <summary>
	/// The current game's data path from NewDataPath, which Db and the DatabaseTemp checks build
	/// on.
	/// </summary>
	string data;

	public FriendTests()
	{
		// the host of the setting's default, on a free port
		Environment.SetEnvironmentVariable( "GAME_SERVER_URL", null );
		Uri url = new Uri( Constants.URLs.user_file_save_url );
		// Port 0 lets the system pick a free port on that host. The probe is stopped at once so
		// the server can bind the same port.
		TcpListener probe = new TcpListener( IPAddress.Parse( url.Host ), 0 );
		probe.Start();
		int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
		probe.Stop();
		string baseUrl = url.Scheme + "://" + url.Host + ":" + port + "/";
		server.Start( baseUrl, serverDir );
		// Set only after Start, so the game's requests go to a server already listening.
		Environment.SetEnvironmentVariable( "GAME_SERVER_URL", baseUrl );
		NewGame();
	}

	public void Dispose()
	{
		server.Stop();
	}

	void NewGame()
	{
		data = TestGame.NewDataPath();
		TestGame.Start();
		Host.Run( 0.2f );
	}

	string Db( string file ) { return Path.Combine( data, "Database", file ); }

	static void Upload()
	{
		SaveFileManager.Instance.StartCoroutine( SaveFileManager.Instance.UploadSaveFile( false ) );
		// 0.2 s of frames lets the upload coroutine run to its end before the caller checks files.
		Host.Run( 0.2f );
	}

	const string List = "/UIController/FriendTowerMenuPanel/UIListView/";
	const string Row = List + "FriendTowerList/FriendTower(Clone)";
	const string Next = "/UIController/PopUpMenu/Base/Button/NextButton";
	const string Back = "/UIController/PopUpMenu/Base/Button/BackButton";

	static void Tap( string path )
	{
		TestGame.Tap( path, 0.2f );
	}

	static string PopUpText()
	{
		return UIController.Instance.popUpMenu.messageLabel.Text;
	}

	static void PopUp( string textKey )
	{
		Assert.Equal( LanguageLibrary.GetText( textKey ), PopUpText() );
	}

	static string[] Rows()
	{
		Transform list = GameObject.Find( List + "FriendTowerList" ).transform;
		// Cast<Transform> walks the list's children in order, giving each row's NameLabel text.
		return list.Cast<Transform>().Select( t => t.Find( "NameLabel" ).GetComponent<SpriteText>().Text ).ToArray();
	}

	static void OpenFriends()
	{
		UIController.Instance.CallMenu( "FriendTowerMenuPanel", 0, true, false, true );
		Host.Run( 0.2f );
	}

	// a friend who played and uploaded under the name given; returns the friend's id
	string Friend( string name )
	{
		NewGame();
		// The name goes into the miscell table, and one residential floor with a resident gives
		// the uploaded tower an apartment. The returned GUID is the id the player's list uses for
		// this friend.
		var misc = CrazyTowerDatabaseHelper.Instance.SelectMiscell();
		misc.user_name = name;
		CrazyTowerDatabaseHelper.Instance.UpdateMiscell( misc );
		FloorManager.Instance.BuildFloor( (int)FloorData.EIndustryType.eResidential );
		Assert.True( AvatarManager.Instance.AddAvatar( FloorManager.FloorOffset + 1 ) );
		string id = CrazyTowerDatabaseHelper.Instance.SelectGUID();
		Upload();
		return id;
	}

	// the player's friends on the server: (ctid, name, floor, type)
	string Player( params string[][] friends )
	{
		NewGame();
		string me = CrazyTowerDatabaseHelper.Instance.SelectGUID();
		// Each friend array holds ctid, ctname, floor and ftype. fcode, tw and fb are made as "C",
		// "T" and "F" plus the ctid, e.g. a1 gives Ca1, Ta1 and Fa1.
		File.WriteAllText( Path.Combine( serverDir, "friends", me + ".json" ), "[" + string.Join( ",", friends.Select( f =>
			"{\"ctid\":\"" + f[0] + "\",\"ctname\":\"" + f[1] + "\",\"floor\":\"" + f[2] + "\",\"ftype\":\"" + f[3] + "\",\"fcode\":\"C" + f[0] + "\",\"tw\":\"T" + f[0] + "\",\"fb\":\"F" + f[0] + "\"}" ) ) + "]" );
		return me;
	}

	[Fact]
	public void UploadZipsTheDatabaseKeepsGenerationsAndPostsIt()
	{
		Upload();
		string me = CrazyTowerDatabaseHelper.Instance.SelectGUID();
		// The server keeps exactly the bytes of local generation 0, and the zip carries the
		// miscell table with this player's user_uid.
		Assert.Equal( File.ReadAllBytes( Db( "outputFiles_0.zip" ) ), File.ReadAllBytes( Path.Combine( serverDir, "saves", me + ".zip" ) ) );
		using( ZipFile zip = new ZipFile( Db( "outputFiles_0.zip" ) ) ) {
			using( StreamReader misc = new StreamReader( zip.GetInputStream( zip.GetEntry( "GameTables.MiscellEntity.GameTables.esqo" ) ) ) ) {
				Assert.Contains( "\"user_uid\":\"" + me + "\"", misc.ReadToEnd() );
			}
		}
		Assert.NotEqual( string.Empty, PlayerPrefs.GetString( "LastUploadTime" ) );
		Upload();
		Upload();
		// Three uploads leave generations 0, 1 and 2 locally, and the GUID stays the same across
		// them.
		Assert.All( new[] { 0, 1, 2 }, i => Assert.True( File.Exists( Db( "outputFiles_" + i + ".zip" ) ) ) );
		Assert.Equal( me, CrazyTowerDatabaseHelper.Instance.SelectGUID() );
	}

	[Fact]
	public void ReplaceFromServerRetryGenerationsAndBrokenZipPutsFilesBack()
	{
		// Generation 1 holds the start coins and generation 0 holds 500 more. The last 1000 coins
		// are never uploaded, so every restore below must drop them.
		int coin = ApplicationDataManager.AppData.Coin;
		Upload();
		ApplicationDataManager.AppData.AddCoin( 500, false, true );
		Upload();
		ApplicationDataManager.AppData.AddCoin( 1000, false, true );

		// a new session downloads the save as the host sends it
		TestGame.Start();
		// The Download coroutine is started by name on SaveFileHost. It brings back the newest
		// upload: coin + 500.
		GameObject.Find( "/SaveFileManager" ).GetComponent<SaveFileHost>().StartCoroutine( "Download" );
		Host.Run( 0.5f );
		Assert.Equal( coin + 500, ApplicationDataManager.AppData.Coin );

		// Generation 1 is the older upload, so coins fall back to the start value.
		SaveFileManager.Instance.RetryGameInstance( 1 );
		Host.Run( 0.2f );
		Assert.Equal( coin, ApplicationDataManager.AppData.Coin );

		// the last entry's data is damaged: the files written before it are put back
		byte[] zip = File.ReadAllBytes( Db( "outputFiles_0.zip" ) );
		int last;
		using( ZipFile z = new ZipFile( Db( "outputFiles_0.zip" ) ) ) {
			last = (int)z.Cast<ZipEntry>().Max( e => e.Offset );
		}
		// A ZIP local header is 30 fixed bytes, followed by the file name (length at byte 26) and
		// the extra field (length at byte 28). This moves last from the highest-offset header to
		// the first 8 bytes of that entry's data, which are then flipped.
		last += 30 + BitConverter.ToUInt16( zip, last + 26 ) + BitConverter.ToUInt16( zip, last + 28 );
		for( int i = last; i < last + 8; i++ ) zip[i] ^= 0x55;
		File.WriteAllBytes( Db( "outputFiles_0.zip" ), zip );
		// The miscell file and the scene root are kept to show that the failed restore leaves the
		// files as they were and does not rebuild the scene.
		string misc = File.ReadAllText( Db( "GameTables.MiscellEntity.GameTables.esqo" ) );
		GameObject root = GameObject.Find( "/CrazyTower" );
		SaveFileManager.Instance.RetryGameInstance( 0 );
		Host.Run( 0.2f );
		Assert.Equal( misc, File.ReadAllText( Db( "GameTables.MiscellEntity.GameTables.esqo" ) ) );
		Assert.Empty( Directory.GetFiles( Path.Combine( data, "Database" ), "*.clone" ) );
		Assert.Same( root, GameObject.Find( "/CrazyTower" ) );

		// an automatic retry goes on to the generation before
		ApplicationDataManager.AppData.AddCoin( 700, false, true );
		SaveFileManager.Instance.RetryGameInstance( 0, true );
		Host.Run( 0.2f );
		Assert.Equal( coin, ApplicationDataManager.AppData.Coin );

		DateTime[] info = SaveFileManager.Instance.GetSavedFileInfo();
		Assert.NotEqual( DateTime.MinValue, info[1] );
		// Only two uploads happened in this test, so generation 2 has no file and reports
		// DateTime.MinValue.
		Assert.Equal( DateTime.MinValue, info[2] );
		SaveFileManager.Instance.RemoveBackupData();
		Assert.All( SaveFileManager.Instance.GetSavedFileInfo(), t => Assert.Equal( DateTime.MinValue, t ) );
	}

	[Fact]
	public void FriendListShowsAndStoresServerFriends()
	{
		Player( new[] { "a1", "Taro", "12", "towercode" }, new[] { "b2", "Hana", "3", "Facebook" }, new[] { "c3", "", "7", "Twitter" } );
		OpenFriends();
		// Rows read floor, "F", two spaces and the name. An empty ctname shows the fixed default
		// label instead.
		Assert.Equal( new[] { "12F  Taro", "3F  Hana", "7F  フレンド" }, Rows() );
		var stored = CrazyTowerDatabase.DatabaseFactory.GetInstance().Cast<GameTables.SNSFriendsEntity>().ToList();
		// The stored sub id follows ftype: towercode stores fcode, Facebook stores fb and Twitter
		// stores tw.
		Assert.Equal( new[] { "Ca1", "Fb2", "Tc3" }, stored.OrderBy( f => f.friend_category ).Select( f => f.friend_sub_id ) );
		Assert.True( GameObject.Find( List + "NoneLabel" ).GetComponent<SpriteText>().IsHidden() );
	}

	[Fact]
	public void NoFriendsShowsNoneLabelAndServerDownNetworkError()
	{
		OpenFriends();
		SpriteText none = GameObject.Find( List + "NoneLabel" ).GetComponent<SpriteText>();
		Assert.False( none.IsHidden() );
		Assert.Equal( LanguageLibrary.GetText( "NoneFriendLabel" ), none.Text );
		UIController.Instance.EndMenu();
		// With the server stopped, opening the list fails with the network error pop-up instead of
		// the none label.
		server.Stop();
		OpenFriends();
		PopUp( "NetworkErrorMsg" );
	}

	[Fact]
	public void RemoveFriendConfirmsThenRebuildsListOrFails()
	{
		string me = Player( new[] { "a1", "Taro", "12", "towercode" }, new[] { "b2", "Hana", "3", "Facebook" } );
		OpenFriends();
		// The tapped row's pop-up repeats its text. Back there asks to remove the friend, and Next
		// removes it from the list and from the server's file.
		Tap( Row );
		Assert.Equal( "12F  Taro", PopUpText() );
		Tap( Back );
		PopUp( "RemoveFriendText" );
		Tap( Next );
		PopUp( "RemoveFriendSuccessText" );
		Assert.Equal( new[] { "3F  Hana" }, Rows() );
		Assert.DoesNotContain( "a1", File.ReadAllText( Path.Combine( serverDir, "friends", me + ".json" ) ) );

		// gone from the server already: failure, the list stays
		File.WriteAllText( Path.Combine( serverDir, "friends", me + ".json" ), "[]" );
		// The close button dismisses the success pop-up before the next row tap.
		Tap( "/UIController/PopUpMenu/Base/XButton" );
		Tap( Row );
		Tap( Back );
		Tap( Next );
		PopUp( "RemoveFriendFailedText" );
		Assert.Equal( new[] { "3F  Hana" }, Rows() );
	}

	[Fact]
	public void VisitShowsFriendTowerAndBackShowsLuckyTimeOnce()
	{
		string friend = Friend( "Taro" );
		Player( new[] { friend, "Taro", "1", "towercode" } );
		OpenFriends();
		Tap( Row );
		Tap( Next );
		// Visiting downloads the friend's save into DatabaseTemp and loads level 5, which titles
		// the tower with the friend's name.
		Assert.True( File.Exists( Path.Combine( data, "DatabaseTemp", "GameTables.MiscellEntity.GameTables.esqo" ) ) );
		Assert.Equal( 5, Application.loadedLevel );
		Assert.Equal( "Taro", GameObject.Find( "/DisplayFriendTower/Base/TitleLabel" ).GetComponent<SpriteText>().Text );
		string apartment = GameObject.Find( "/DisplayFriendTower/Floors/Floor01" ).GetComponent<SpriteText>().Text;
		Assert.StartsWith( "2F  ", apartment );
		Assert.EndsWith( ")", apartment );

		// Back returns to level 4 and empties DatabaseTemp.
		Tap( "/DisplayFriendTower/Base/BackButton" );
		Assert.Equal( 4, Application.loadedLevel );
		Assert.Empty( Directory.GetFiles( Path.Combine( data, "DatabaseTemp" ) ) );
		// also with no scroll view camera
		UIController.Instance.scrollViewCamera = null;
		OpenFriends();
		// The first return shows the lucky-time marquee. After it is cleared, opening the list
		// again leaves the marquee empty.
		Assert.Equal( LanguageLibrary.GetText( "LuckyTimeMsg" ), UIController.Instance.marqueeLabel.Text );
		UIController.Instance.SetMarquee( string.Empty );
		UIController.Instance.EndMenu();
		OpenFriends();
		Assert.Equal( string.Empty, UIController.Instance.marqueeLabel.Text );
	}

	[Fact]
	public void VisitOldVersionAsksUpdateBlockedAccountErrorMissingTowerNetworkError()
	{
		string friend = Friend( "Taro" );
		Player( new[] { friend, "Taro", "1", "towercode" }, new[] { "gone", "Ghost", "2", "towercode" } );
		OpenFriends();
		// With this settings file on the server, the visit asks for an app update, and Next leaves
		// the game at level 4.
		File.WriteAllText( Path.Combine( serverDir, "settings.json" ), "{\"version\":\"9.0.0\"}" );
		Tap( Row );
		Tap( Next );
		PopUp( "AlertMsgUpdateApp1" );
		Tap( Next );
		Assert.Equal( 4, Application.loadedLevel );

		File.Delete( Path.Combine( serverDir, "settings.json" ) );
		// A friend id listed in blocked.txt makes the visit fail with the bad-user pop-up.
		File.WriteAllText( Path.Combine( serverDir, "blocked.txt" ), friend + "\n" );
		Tap( Row );
		Tap( Next );
		PopUp( "AlertMsgBadUser" );

		Tap( Next );
		// The second row, "gone", has no upload on the server, so visiting it ends in a network
		// error.
		GameObject ghost = GameObject.Find( Row ).transform.parent.GetChild( 1 ).gameObject;
		Assert.True( EZInput.Tap( ghost ) );
		Host.Run( 0.2f );
		Tap( Next );
		PopUp( "NetworkErrorMsg" );
		Assert.Equal( 4, Application.loadedLevel );
	}

	[Fact]
	public void TryToParseJsonAndRemoveFriendData()
	{
		// A version status gives 0, blocked or no status gives 1, and text that does not parse
		// gives -1.
		Assert.Equal( 0, SaveFileManager.Instance.TryToParseJson( "{\"status\":\"version\"}" ) );
		Assert.Equal( 1, SaveFileManager.Instance.TryToParseJson( "{\"status\":\"blocked\"}" ) );
		Assert.Equal( 1, SaveFileManager.Instance.TryToParseJson( "{}" ) );
		Assert.Equal( -1, SaveFileManager.Instance.TryToParseJson( "{\"status\":" ) );
		File.WriteAllText( Path.Combine( data, "DatabaseTemp", "x.esqo" ), "x" );
		SaveFileManager.Instance.RemoveFriendData();
		Assert.Empty( Directory.GetFiles( Path.Combine( data, "DatabaseTemp" ) ) );
	}
}
