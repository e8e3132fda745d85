/*
 * These tests drive the entrance through the game's own input and frame loop. NewTower builds and
 * saves a tower, then starts it again. SlotDrawing rigs the slot's rate table so only one visitor
 * type can be drawn. TapEntrance and RunToArrival step frames until the elevator stops at the
 * target floor. Each Fact then checks the coins, jewels, floor data, marquee text and analytics
 * that the ride leaves behind. All state lives in shared singletons, so every test begins with
 * NewTower on a fresh data path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The entrance slot, visitors and the elevator, the entrance upgrades, the camera drag.
public class EntranceTests
{
	/// <summary>
	/// Read through ApplicationDataManager on every use, so it follows the data that each
	/// TestGame.Start reloads instead of keeping an object from before a restart.
	/// </summary>
	static ApplicationData App { get { return ApplicationDataManager.AppData; } }

	// a saved tower with the slot tutorials done and these floors built, started again
	public static void NewTower( params int[] industries )
	{
		// A new data path makes the tower start from an empty save. The first Start creates the
		// scene in which the tutorials are marked finished and the floors are built.
		TestGame.NewDataPath();
		TestGame.Start();
		foreach( string id in new[] { "t_Sellstart", "t_Slothowto", "t_Slotresident", "t_Staff1", "t_Staff2", "t_Staff3" } ) {
			TutorialManager.Finish( id );
		}
		foreach( int industry in industries ) {
			FloorManager.Instance.BuildFloor( industry );
		}
		// Putting the next event time an hour ahead keeps the event lottery from coming due during
		// a test. EventTests backdates it by hand when it wants a lottery.
		CrazyTowerDatabaseHelper.Instance.InsertNextEventTime( System.DateTime.Now.AddHours( 1 ) );
		// The second Start reloads the tower from what was saved, so tests see the floors as a
		// restart gives them. The 0.2 s run lets the start-up frames settle.
		TestGame.Start();
		Host.Run( 0.2f );
	}

	// the slot draws only this type
	static Slot SlotDrawing( VipType type )
	{
		// new int[9] makes all nine weights zero, and setting one weight to 1 leaves that type as
		// the only possible draw. For example, JEWELER gets 1 and the other eight types get 0. The
		// cast index must be below 9.
		Slot slot = EntranceController.Instance.SlotObject.GetComponent<Slot>();
		slot.rates = new int[ 9 ];
		slot.rates[ (int)type ] = 1;
		return slot;
	}

	static bool TapEntrance()
	{
		// The returned flag says whether floor 0 took the tap. The frame after it lets the
		// entrance react before the caller asserts.
		bool taken = EZInput.Tap( GameObject.Find( "/FloorManager/Floor0" ) );
		Host.Frame();
		return taken;
	}

	// frames until the elevator waits at its floor
	static void RunToArrival()
	{
		// The cap of 600 frames ends the loop if MoveDirection never reaches 3, and the Assert
		// after it then fails the test instead of hanging.
		for( int i = 0; i < 600 && ElevatorController.Instance.MoveDirection != 3; i++ ) {
			Host.Frame();
		}
		Assert.Equal( 3, ElevatorController.Instance.MoveDirection );
	}

	/// <summary>
	/// The elevator's rewards write their messages into this marquee label, so tests compare
	/// against it.
	/// </summary>
	static string Marquee { get { return UIController.Instance.marqueeLabel.Text; } }

	[Fact]
	public void TapEntranceSpinsAndTheJewelerRidesUpAndPays()
	{
		// Three floors are built above the entrance, so the drawn target floor must lie between 1
		// and 3.
		NewTower( 1, 0, 2 );
		Slot slot = SlotDrawing( VipType.JEWELER );
		int jewels = App.Jewel;
		Assert.True( TapEntrance() );
		Assert.True( slot.IsStart );
		// After 1.6 s the reels have stopped, and the first line shows the forced jeweler sprite.
		Host.Run( 1.6f );
		Assert.Equal( "slot_jeweler", slot.lines[ 0 ].CurrentSpriteName );
		RunToArrival();
		int floor = ElevatorController.Instance.targetFloorNo;
		Elevator elevator = ElevatorController.Instance.elevator;
		Assert.InRange( floor, 1, 3 );
		Assert.Equal( FloorManager.CalcFloorPosition( floor ), elevator.transform.localPosition.y, 3 );
		// The elevator's label shows targetFloorNo + 1; for example, floor 1 reads "2".
		Assert.Equal( ( floor + 1 ).ToString(), elevator.transform.Find( "TargetFloor" ).GetComponent<SpriteText>().Text );
		// The jewel reward is (floor + 5) / 5 in integer division. Floors 1, 2 and 3 give 6/5, 7/5
		// and 8/5, which is 1 jewel in every case here.
		Assert.Equal( jewels + ( floor + 5 ) / 5, App.Jewel );
		Assert.Equal( string.Format( LanguageLibrary.GetText( "Elv_Jewel" ), ( floor + 5 ) / 5 ), Marquee );
		Assert.Equal( 1, CrazyTowerDatabaseHelper.Instance.SelectAnalytic().visited_vip_num1 );
		Assert.Equal( 1, CrazyTowerDatabaseHelper.Instance.SelectAnalytic().slot_played );
		// After 8 s more, the ride is over: the elevator is back at y 0 and the slot can spin
		// again.
		Host.Run( 8f );
		Assert.False( ElevatorController.Instance.IsMove );
		Assert.Equal( 0f, elevator.transform.localPosition.y );
		Assert.False( slot.IsStart );
	}

	[Fact]
	public void NormalVisitorPaysCoinsByFloor()
	{
		NewTower( 1, 2, 3 );
		SlotDrawing( VipType.NORMAL );
		int coins = App.Coin;
		TapEntrance();
		RunToArrival();
		// The coin reward is targetFloorNo × GameParameter.ElevatorCoin. For example, floor 3 pays
		// three times that parameter.
		Assert.Equal( coins + ElevatorController.Instance.targetFloorNo * GameParameter.ElevatorCoin, App.Coin );
	}

	[Fact]
	public void WholesalerFinishesTheLongestDelivery()
	{
		NewTower( 1, 2 );
		// Floor data ids are FloorOffset plus the floor number, so 12 is floor 2, the industry-2
		// shop here.
		CommercialFloorData cfd = (CommercialFloorData)FloorManager.GetFloorData( 12 );
		// Item 1 is made the only delivery in progress, with 30 minutes left. That makes it the
		// longest, so the wholesaler must stop at floor 2 and finish it at once.
		cfd.ItemStatus[ 1 ] = (int)FloorData.EItemStatus.eDelivering;
		cfd.EndTime[ 1 ] = FloorManager.Now.AddMinutes( 30 );
		SlotDrawing( VipType.CARDBOARD );
		TapEntrance();
		RunToArrival();
		Assert.Equal( 2, ElevatorController.Instance.targetFloorNo );
		Assert.True( cfd.IsFinishDelivering( 1 ) );
		ShopData sd = ShopLibrary.GetData( cfd.FloorId );
		Assert.Equal( string.Format( LanguageLibrary.GetText( "Elv_Wholesaler" ), sd.GetName(), sd.GetItemName( 1 ) ), Marquee );
	}

	[Fact]
	public void RealtorFillsTheFreeBedsOfTheEmptiestFlat()
	{
		// Flats are built at floors 1 and 3, and one resident is added to floor 1 (id 11). Floor 3
		// is therefore the emptiest flat: the realtor fills it to StayMax, and the total becomes
		// StayMax + 1.
		NewTower( 0, 1, 0 );
		AvatarManager.Instance.AddAvatar( 11 );
		SlotDrawing( VipType.REALTOR );
		TapEntrance();
		RunToArrival();
		Assert.Equal( 3, ElevatorController.Instance.targetFloorNo );
		Assert.Equal( ResidentialFloorData.StayMax, ( (ResidentialFloorData)FloorManager.GetFloorData( 13 ) ).StayCount );
		Assert.Equal( 1, ( (ResidentialFloorData)FloorManager.GetFloorData( 11 ) ).StayCount );
		Assert.Equal( ResidentialFloorData.StayMax + 1, AvatarManager.AvatarCount );
	}

	[Fact]
	public void CatWalksOffAndTheSlotResetsWithoutARide()
	{
		NewTower( 1, 1 );
		Slot slot = SlotDrawing( VipType.CAT );
		TapEntrance();
		Host.Run( 1.6f );
		Assert.NotNull( GameObject.Find( "Cat(Clone)" ) );
		bool moved = false;
		// moved is ORed over all 90 frames, so the elevator moving in even one frame fails the
		// test. By the end, the cat is gone and the slot is idle.
		for( int i = 0; i < 90; i++ ) {
			Host.Frame();
			moved |= ElevatorController.Instance.IsMove;
		}
		Assert.False( moved );
		Assert.Null( GameObject.Find( "Cat(Clone)" ) );
		Assert.False( slot.IsStart );
	}

	[Fact]
	public void TapsDoNothingInBattleWithAMenuOpenOrWhileTheElevatorMoves()
	{
		NewTower( 1, 1 );
		Slot slot = SlotDrawing( VipType.NORMAL );
		// The three blocking conditions are tried one at a time, each undone before the next, so
		// each tap shows that one guard alone holds the slot back.
		App.BattleMode = true;
		TapEntrance();
		Assert.False( slot.IsStart );
		App.BattleMode = false;
		UIController.Instance.CallMenu( "EntranceMenuPanel" );
		Host.Frame();
		TapEntrance();
		Assert.False( slot.IsStart );
		UIController.Instance.EndMenu();
		// ElvRide and Go start a doctor ride to floor 2 without the slot, so the tap after it
		// lands while IsMove is true.
		ElevatorController.Instance.ElvRide( AvatarManager.CreateAvatar( true ), 2, (int)VipType.DOCTOR );
		ElevatorController.Instance.Go();
		Host.Frame();
		TapEntrance();
		Assert.True( ElevatorController.Instance.IsMove );
		Assert.False( slot.IsStart );
	}

	/// <summary>
	/// A frame after each tap lets the confirm pop-up appear before its NextButton is searched for
	/// and tapped.
	/// </summary>
	static void Buy( string menuPath )
	{
		Assert.True( EZInput.Tap( GameObject.Find( menuPath + "/BuyButton" ) ) );
		Host.Frame();
		Assert.True( EZInput.Tap( GameObject.Find( "/UIController/PopUpMenu/Base/Button/NextButton" ) ) );
		Host.Frame();
	}

	static void OpenMenu( string panel )
	{
		UIController.Instance.CallMenu( panel );
		Host.Frame();
	}

	[Fact]
	public void UpgradeSlotAndElevatorForJewelsUpToTheMax()
	{
		NewTower( 1, 1 );
		// Adding the difference sets the balance to exactly 500 whatever NewTower left, so each
		// purchase can be checked as a 25-jewel step: 500, 475, 450.
		App.AddJewel( 500 - App.Jewel, 0, true );
		OpenMenu( "EntranceMenuPanel" );
		Buy( "/UIController/EntranceMenuPanel/SlotMenu" );
		Assert.Equal( 2, App.SlotLevel );
		Assert.Equal( 475, App.Jewel );
		// The lock on the slot's extra line is hidden only one frame after the level-2 purchase.
		Host.Frame();
		Assert.True( EntranceController.Instance.lineLockUp.IsHidden() );

		OpenMenu( "EntranceMenuPanel" );
		Buy( "/UIController/EntranceMenuPanel/ElvMenu" );
		Assert.Equal( 2, App.ElvLevel );
		Assert.Equal( 450, App.Jewel );
		Elevator elevator = ElevatorController.Instance.elevator;
		Assert.Equal( "elv2", elevator.GetComponent<tk2dSprite>().CurrentSpriteName );
		// At elevator level 2 the wait time is the second entry of the elevator's wait table.
		Assert.Equal( elevator.wait[ 1 ], elevator.WaitTime );

		// A third slot level is bought from SlotMenuPanel. Reopened, the panel shows the max
		// label, and its BuyButton no longer takes a tap.
		OpenMenu( "SlotMenuPanel" );
		Buy( "/UIController/SlotMenuPanel/Menu" );
		Assert.Equal( 3, App.SlotLevel );
		OpenMenu( "SlotMenuPanel" );
		SpriteText max = GameObject.Find( "/UIController/SlotMenuPanel/Menu/MaxLabel" ).GetComponent<SpriteText>();
		Assert.False( max.IsHidden() );
		Assert.Equal( LanguageLibrary.GetText( "SlotMaxLabel" ), max.Text );
		Assert.False( EZInput.Tap( GameObject.Find( "/UIController/SlotMenuPanel/Menu/BuyButton" ) ) );
	}

	[Fact]
	public void ShortOfJewelsOpensTheShortOfJewelsPopUp()
	{
		NewTower( 1, 1 );
		// With only 10 jewels, the elevator level and the balance stay as they were, and the
		// pop-up is retitled for the shortfall.
		App.AddJewel( 10 - App.Jewel, 0, true );
		OpenMenu( "ElvMenuPanel" );
		Buy( "/UIController/ElvMenuPanel/Menu" );
		Assert.Equal( 1, App.ElvLevel );
		Assert.Equal( 10, App.Jewel );
		Assert.False( UIController.Instance.popUpMenu.IsHidden );
		Assert.Equal( LanguageLibrary.GetText( "InsufficientJewelTitle" ), UIController.Instance.popUpMenu.titleLabel.Text );
	}

	[Fact]
	public void DragMovesTheCameraWithInertiaAndSpringsBackAtTheBounds()
	{
		// Four floors give the camera room to scroll before it meets a bound.
		NewTower( 1, 2, 3, 4 );
		Transform camera = Camera.main.transform;
		float start = camera.position.y;
		// A negative drag moves the camera up. After release it keeps gliding for up to a second,
		// and after the next second it is at rest, which the equality checks.
		EntranceScene.Drag( -300f );
		float released = camera.position.y;
		Assert.True( released > start + 0.5f );
		Host.Run( 1f );
		float rest = camera.position.y;
		Assert.True( rest > released );
		Host.Run( 1f );
		Assert.Equal( rest, camera.position.y );

		// held at the top, then on release it springs back a sixth of the way each frame
		EntranceScene.Drag( -6000f, 30 );
		float top = InputManipulation.MoveCameraMaxY, upper = InputManipulation.MoveCameraHigherY;
		// One frame of spring-back covers a sixth of the gap from MaxY to HigherY. For example,
		// with top 10 and upper 4 the camera sits at 10 − 6/6 = 9.
		Assert.Equal( top - ( top - upper ) / 6f, camera.position.y, 3 );
		Host.Run( 2f );
		Assert.Equal( InputManipulation.MoveCameraHigherY, camera.position.y, 3 );

		// A drag the other way past the bottom bound comes to rest at MoveCameraLowerY after 2 s.
		EntranceScene.Drag( 6000f, 30 );
		Host.Run( 2f );
		Assert.Equal( InputManipulation.MoveCameraLowerY, camera.position.y, 3 );
	}
}
