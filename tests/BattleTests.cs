/*
 * Tests drive the battle, treasure-room, lover and crazy-menu screens on a tower the host builds.
 * Each test starts from a fresh save through Start, which can store AttackEntity battle scores
 * before the game reads them. The tests then open panels through UIController.CallMenu or by
 * tapping objects, and advance time with Host.Frame and Host.Run. They check active flags, sprite
 * names, label texts, colours and the sound names BriterenSoundManager.Played records. Timing
 * checks read Time.time on the first frame a condition holds. AvatarManager.AvatarDataList is
 * static and shared between tests, so entries a test adds are removed in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GameTables;
using CrazyTowerDatabase;

// Rival battles, treasures, lovers and the crazy menu list, run on the tower as the host builds it.
public class BattleTests
{
	// a fresh save (with the given battle scores) and the tower
	static void Start( params AttackEntity[] scores )
	{
		// The scores must be stored after the new data path exists and before TestGame.Start, so
		// the game finds them in the save it loads.
		TestGame.NewDataPath();
		foreach( AttackEntity a in scores ) {
			DatabaseFactory.GetInstance().StoreObject( a );
		}
		// Application.systemLanguage reads this variable, and the asserted label strings are the
		// English ones.
		System.Environment.SetEnvironmentVariable( "GAME_LANGUAGE", "English" );
		TestGame.Start();
		// One frame runs the start-up work before any test inspects the scene.
		Host.Frame();
	}

	static AttackEntity Score( int rival, int win, int lover, int cm1 = 0, int cm2 = 0 )
	{
		AttackEntity a = new AttackEntity();
		a.rival_id = rival;
		a.win = win;
		a.lover = lover;
		a.has_cm1 = cm1;
		a.has_cm2 = cm2;
		return a;
	}

	// an object under path, shown or not
	static GameObject Obj( string path )
	{
		// The path is split at the first '/' only. For example,
		// "UIController/BattleAttackPanel/Bg/Rival" gives the root "UIController" and the rest
		// "BattleAttackPanel/Bg/Rival". Searching below the root with Transform.Find also reaches
		// inactive children. A path without '/' has no second part and fails on the index.
		string[] parts = path.Split( new[] { '/' }, 2 );
		return GameObject.Find( "/" + parts[0] ).transform.Find( parts[1] ).gameObject;
	}

	static T Get<T>( string path ) where T : Component
	{
		return Obj( path ).GetComponent<T>();
	}

	static string Text( string path )
	{
		return Get<SpriteText>( path ).Text;
	}

	static void Menu( string name, int id = 0 )
	{
		UIController.Instance.CallMenu( name, id, true, false, true );
	}

	// runs frames until the panel closes; returns when (time) it closed
	static float RunUntilClosed( string panel, System.Action perFrame = null )
	{
		// The loop gives up after 600 frames, and the assert below then fails. perFrame runs after
		// each frame, so it sees that frame's state and time.
		for( int i = 0; i < 600 && Obj( panel ).active; i++ ) {
			Host.Frame();
			if( perFrame != null ) perFrame();
		}
		Assert.False( Obj( panel ).active );
		// Returns the time of the frame on which the panel was first found inactive.
		return Time.time;
	}

	const string Attack = "UIController/BattleAttackPanel";

	[Fact]
	public void AttackWinPlaysMangaThenThreeHitsAndClosesHalfASecondAfterTheRivalHides()
	{
		Start();
		BattleController.Instance.BattleStart( -1 );
		Assert.True( ApplicationDataManager.AppData.IsBattleMode() );
		// Clearing the list here means only the sounds of this attack are counted below.
		BriterenSoundManager.Played.Clear();
		// With id 1 the rival ends up hidden, as this test checks. With id 0, in the next test, it
		// stays shown.
		Menu( "BattleAttackPanel", 1 );
		Assert.True( Obj( Attack + "/Manga" ).active );
		Assert.False( Obj( Attack + "/Bg" ).active );
		Assert.Equal( "rival01", Get<tk2dSprite>( Attack + "/Bg/Rival" ).CurrentSpriteName );

		// After 2.6 seconds the manga intro is over and the battle background with the crane
		// animation is shown.
		Host.Run( 2.6f );
		Assert.False( Obj( Attack + "/Manga" ).active );
		Assert.True( Obj( Attack + "/Bg" ).active );
		Assert.Equal( "Clane_Anim", Get<tk2dAnimatedSprite>( Attack + "/Bg/Crane" ).CurrentClip.name );

		// -1 marks that the rival has not yet been seen hidden. Only the first hidden frame is
		// recorded.
		float hidden = -1f;
		float closed = RunUntilClosed( Attack, () => {
			if( hidden < 0f && Get<tk2dSprite>( Attack + "/Bg/Rival" ).IsHidden() ) hidden = Time.time;
		} );
		Assert.InRange( closed - hidden, 0.45f, 0.6f );
		// Each of the three throws gives two hit sounds, and each leaves one bullet under
		// BulletPosition.
		Assert.Equal( 3, BriterenSoundManager.Played.Count( s => s == "throw" ) );
		Assert.Equal( 6, BriterenSoundManager.Played.Count( s => s == "hit" ) );
		Assert.Equal( 3, Obj( Attack + "/Bg/Crane/BulletPosition" ).transform.childCount );
		// Closing the attack panel also ends battle mode.
		Assert.False( ApplicationDataManager.AppData.IsBattleMode() );
	}

	[Fact]
	public void AttackLossClosesASecondAfterTheLastHitAndKeepsTheRival()
	{
		Start();
		BattleController.Instance.BattleStart( -1 );
		Menu( "BattleAttackPanel", 0 );
		// lastHit moves to the current time whenever the hit count changes, so after the loop it
		// holds the time of the sixth and last hit.
		float lastHit = 0f;
		int hits = 0;
		BriterenSoundManager.Played.Clear();
		float closed = RunUntilClosed( Attack, () => {
			int n = BriterenSoundManager.Played.Count( s => s == "hit" );
			if( n != hits ) { hits = n; lastHit = Time.time; }
		} );
		Assert.Equal( 6, hits );
		Assert.InRange( closed - lastHit, 0.95f, 1.1f );
		Assert.False( Get<tk2dSprite>( Attack + "/Bg/Rival" ).IsHidden() );
		Assert.False( ApplicationDataManager.AppData.IsBattleMode() );
	}

	[Fact]
	public void SkipClosesTheAttackAndEndsBattleMode()
	{
		Start();
		BattleController.Instance.BattleStart( -1 );
		Menu( "BattleAttackPanel", 1 );
		Host.Run( 0.5f );
		// Tap returns true when the tap reaches the object. The locked rival test below expects
		// false.
		Assert.True( EZInput.Tap( Obj( Attack + "/SkipButton" ) ) );
		// The panel is inactive after one more frame.
		Host.Frame();
		Assert.False( Obj( Attack ).active );
		Assert.False( ApplicationDataManager.AppData.IsBattleMode() );
	}

	[Fact]
	public void CompleteShowsTheLoverAndGetCrazyMenuShowsTheItemAndCloses()
	{
		Start();
		Menu( "BattleCompletePanel" );
		Assert.Equal( "No.1 " + VIPLibrary.GetData( "Lover001" ).AvatarName, Text( "UIController/BattleCompletePanel/LoverName" ) );
		Assert.Equal( LanguageLibrary.GetText( "Lover001" ), Text( "UIController/BattleCompletePanel/LoverInfo" ) );
		Assert.Equal( "Tower conquered! You won a lover!", Text( "UIController/BattleCompletePanel/ResultLabel" ) );
		// The complete panel is closed before the crazy-menu panel is opened.
		UIController.Instance.EndMenu();

		// A battle against rival 1, started and ended, gives the crazy-menu panel its contents.
		BattleController.Instance.BattleStart( 1 );
		BattleController.Instance.BattleEnd();
		Menu( "BattleGetCrazyMenuPanel" );
		const string p = "UIController/BattleGetCrazyMenuPanel";
		Assert.Equal( "You beat Rival Tower One!", Text( p + "/ResultLabel" ) );
		Assert.Equal( RivalTowerLibrary.GetData( 1 ).GetCrazyMenuName( 1 ), Text( p + "/CmNameLabel" ) );
		Assert.Equal( "Rainbow Parfait", Get<tk2dSprite>( p + "/CmIcon" ).CurrentSpriteName );
		Assert.Equal( "Cafe", Text( p + "/ShopNameLabel" ) );
		Assert.Equal( "food02", Get<tk2dSprite>( p + "/ShopSprite" ).CurrentSpriteName );
		Assert.True( EZInput.Tap( Obj( p + "/Button" ) ) );
		Host.Frame();
		Assert.False( Obj( p ).active );

		BattleController.Instance.BattleStart( -1 );
		// After BattleStart with -1, asking for the crazy-menu panel leaves it closed.
		Menu( "BattleGetCrazyMenuPanel" );
		Assert.False( Obj( p ).active );
	}

	[Fact]
	public void TreasuresOpenWhereTheSavedBattleItemIsOne()
	{
		// Rival 1's score has lover 1, so Lover001 shows. Rival 2's score has lover 0, so
		// Lover002's renderer stays off.
		Start( Score( 1, 1, 1 ), Score( 2, 3, 0 ) );
		Assert.True( Obj( "TreasureRoom/Lover001" ).GetComponent<MeshRenderer>().enabled );
		Assert.Equal( "Lover001", Get<tk2dSprite>( "TreasureRoom/Lover001" ).CurrentSpriteName );
		Assert.False( Obj( "TreasureRoom/Lover002" ).GetComponent<MeshRenderer>().enabled );
	}

	[Fact]
	public void LoverListLoverPanelAndCrazyMenuList()
	{
		// The score marks tower 1's first two crazy-menu items as won (cm1 and cm2 set to 1).
		Start( Score( 1, 1, 1, 1, 1 ) );
		AvatarData lover = new AvatarData();
		lover.AvatarType = AvatarData.TypeLover;
		lover.AvatarNameE = "Lover One";
		lover.DataKey = "Lover001";
		// Both entries are added to the static avatar list and removed in the finally block.
		AvatarManager.AvatarDataList[ "Lover001" ] = lover;
		AvatarManager.AvatarDataList[ "Resident" ] = new AvatarData();
		try {
			Menu( "LoverListMenuPanel" );
			const string l = "UIController/LoverListMenuPanel";
			Assert.Equal( "1/2", Text( l + "/TotalNumLabel" ) );
			Assert.Equal( 1, Get<UIScrollList>( l + "/UIListView/LoverList" ).Count );
			Assert.True( Get<SpriteText>( l + "/NoneLabel" ).IsHidden() );

			// AvatarId must be set before the lover panel opens, because the panel shows that
			// avatar.
			UIController.Instance.AvatarId = "Lover001";
			Menu( "LoverMenuPanel" );
			Assert.Equal( "No.01 Lover One", Text( "UIController/LoverMenuPanel/PanelName" ) );
			Assert.Equal( LanguageLibrary.GetText( "Lover001" ), Text( "UIController/LoverMenuPanel/LoverInformation" ) );
			UIController.Instance.CloseMenu();

			// food01 sells Hell Ramen (tower 1's first, won): found and placed shows white; Rainbow
			// Parfait (won, Cafe not built) half-clear; All Night neither: black
			FloorManager.Instance.BuildFloor( 1 );
			// Building floor 1 before opening the list is what makes Hell Ramen count as placed.
			Assert.True( EZInput.Tap( Obj( l + "/CmListButton" ) ) );
			Host.Frame();
			const string c = "UIController/CmListMenuPanel";
			UIScrollList list = Get<UIScrollList>( c + "/UIListView/CmList" );
			Assert.Equal( 2, list.Count );
			Transform row0 = list.transform.GetChild( 0 ), row1 = list.transform.GetChild( 1 );
			Assert.Equal( "Rival Tower One", row0.Find( "MissionName" ).GetComponent<SpriteText>().Text );
			Assert.Equal( "??????", row1.Find( "MissionName" ).GetComponent<SpriteText>().Text );
			Assert.Equal( Color.white, row0.Find( "CM0" ).GetComponent<tk2dSprite>().color );
			Assert.Equal( 0.5f, row0.Find( "CM1" ).GetComponent<tk2dSprite>().color.a );
			Assert.Equal( Color.black, row0.Find( "CM2" ).GetComponent<tk2dSprite>().color );
			Assert.Equal( "2/8", Text( c + "/TotalNumLabel" ) );
			string item = ShopLibrary.GetCrazyMenu( "Hell Ramen" ).GetName();
			Assert.Equal( item, Text( c + "/ItemNameLabel" ) );
			Assert.Equal( "Noodle Bar", Text( c + "/ShopNameLabel" ) );

			// Tapping an item not yet won shows question marks for its name and shop, and moves
			// the cursor onto that icon. Two frames let both updates happen.
			Assert.True( EZInput.Tap( row0.Find( "CM2" ).gameObject ) );
			Host.Frame();
			Host.Frame();
			Assert.Equal( "?????", Text( c + "/ItemNameLabel" ) );
			Assert.Equal( "?????", Text( c + "/ShopNameLabel" ) );
			Assert.Equal( row0.Find( "CM2" ).position, Obj( c + "/Cursor" ).transform.position );
		}
		finally {
			AvatarManager.AvatarDataList.Remove( "Lover001" );
			AvatarManager.AvatarDataList.Remove( "Resident" );
		}
	}

	[Fact]
	public void LoverListAfterTheLoverPanelsBackShowsEachLoverOnce()
	{
		// Two lover avatars are stored directly, with no battle scores and without Start, so this
		// test sets no language and runs no first frame.
		TestGame.NewDataPath();
		foreach( string id in new[] { "Lover001", "Lover002" } ) {
			AvatarEntity a = new AvatarEntity();
			a.avatar_id = id;
			a.avatar_name_id = id;
			a.avatar_type = AvatarData.TypeLover;
			DatabaseFactory.GetInstance().StoreObject( a );
		}
		TestGame.Start();
		const string l = "/UIController/LoverListMenuPanel/UIListView/LoverList";
		TestGame.Tap( "/FloorManager/OwnerRoom", 0.1f );
		TestGame.Tap( l + "/AvatarItem(Clone)", 0.1f );
		TestGame.Tap( "/UIController/LoverMenuPanel/BackButton", 0.1f );
		// Opening a lover and going back must not add list items a second time, so the count stays
		// at two.
		Assert.Equal( 2, GameObject.Find( l ).GetComponent<UIScrollList>().Count );
	}

	[Fact]
	public void CrazyMenuListFromAShopSelectsThatFloorsItem()
	{
		// A score with win 0 records a lost battle against tower 1.
		Start( Score( 1, 0, 0 ) );
		FloorManager.Instance.BuildFloor( 1 );
		// The id 11 opens the list from the shop on floor 11, so that floor's item is preselected.
		Menu( "CmListMenuPanel", 11 );
		const string c = "UIController/CmListMenuPanel";
		Transform row0 = Get<UIScrollList>( c + "/UIListView/CmList" ).transform.GetChild( 0 );
		// a lost battle keeps the tower's name hidden; Hell Ramen is on floor 11 but not won
		Assert.Equal( "??????", row0.Find( "MissionName" ).GetComponent<SpriteText>().Text );
		Assert.Equal( 0.5f, row0.Find( "CM0" ).GetComponent<tk2dSprite>().color.a );
		Assert.Equal( "?????", Text( c + "/ItemNameLabel" ) );
		Assert.Equal( "Noodle Bar", Text( c + "/ShopNameLabel" ) );
		Assert.Equal( Constants.IndustryColor.Food, Get<SpriteText>( c + "/ShopNameLabel" ).color );
	}

	[Fact]
	public void RivalTowersLockBelowTheirLevelAndOpenOnesStartTheScreensSetData()
	{
		Start();
		// SendMessage("Open") opens the rival select screen as the game would.
		GameObject.Find( "/RivalSelect" ).SendMessage( "Open" );
		RivalSelectScreen screen = GameObject.Find( "/RivalSelect" ).GetComponent<RivalSelectScreen>();
		// a new tower has one floor: tower 1 (level 1) is open, tower 2 (level 2) locked
		Assert.Equal( Color.black, Get<tk2dSprite>( "RivalSelect/Rival2/Icon" ).color );
		Assert.Equal( "2", Text( "RivalSelect/Rival2/Level" ) );
		Assert.False( EZInput.Tap( Obj( "RivalSelect/Rival2" ) ) );
		Assert.Equal( Color.white, Get<tk2dSprite>( "RivalSelect/Rival1/Icon" ).color );
		Assert.Equal( "rival01", Get<tk2dSprite>( "RivalSelect/Rival1/Icon" ).CurrentSpriteName );
		Assert.True( EZInput.Tap( Obj( "RivalSelect/Rival1" ) ) );
		Host.Frame();
		// screen.Last holds the last call the screen recorded. Tapping an open rival gives
		// "SetData" with its number.
		Assert.Equal( "SetData 1", screen.Last );

		Assert.True( EZInput.Tap( Obj( "RivalSelect/Player1" ) ) );
		Host.Frame();
		Assert.Equal( "Select Player1", screen.Last );
		Assert.Equal( VIPLibrary.GetData( "Player001" ).HeadId, screen.players[ 1 ].avatarCtrl.head.CurrentSpriteName );
	}

	[Fact]
	public void ArmShowsThePartsAndTankOfTheBattleItemLevels()
	{
		Start();
		Assert.Equal( "arm1", Get<tk2dSprite>( "Arm/arm" ).CurrentSpriteName );
		Assert.Equal( "tank1", Get<tk2dSprite>( "Arm/tank" ).CurrentSpriteName );
		// The record is changed in place and not stored again, and the test expects the arm to
		// show the new levels after one frame.
		MiscellEntity record = CrazyTowerDatabaseHelper.Instance.SelectMiscell();
		record.energy_level_speed = 3;
		record.energy_level_maximum = 2;
		Host.Frame();
		Assert.Equal( "hand3", Get<tk2dSprite>( "Arm/hand" ).CurrentSpriteName );
		Assert.Equal( "tank2", Get<tk2dSprite>( "Arm/tank" ).CurrentSpriteName );
	}

	[Fact]
	public void EnemySpawnerMakesTheEnemyAndFallsBackToEnemy000()
	{
		Start();
		// The second argument is passed through to the enemy's rate.
		EnemyController e = EnemySpawner.Create( 2, 1.5f ).GetComponent<EnemyController>();
		Assert.Equal( "Enemy002(Clone)", e.name );
		Assert.Equal( 1.5f, e.rate );
		Assert.False( e.missing );
		// enemy 3's prefab (Enemy007) is not shipped; an unknown number takes enemy 1's data
		e = EnemySpawner.Create( 3, 1.0f ).GetComponent<EnemyController>();
		Assert.Equal( "Enemy000(Clone)", e.name );
		Assert.True( e.missing );
		// Number 99 has no data of its own, and the enemy gets enemy 1's data.
		Assert.Equal( 1, EnemySpawner.Create( 99, 1.0f ).GetComponent<EnemyController>().data.Id );
	}
}
