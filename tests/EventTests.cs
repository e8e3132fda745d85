/*
 * These tests cover the event lottery, built on EntranceTests.NewTower with EventManager's counter
 * zeroed by reflection before every new game or restart. PassLotteryTime backdates the lottery
 * time so the next frame draws once. EventFloors and FirstEventFloor scan the floors above the
 * entrance by data id FloorOffset + seq. The tests check the cap of five events, the tutorial and
 * battle guards, the jewels and cleanup from tapping an event floor, and events and missed
 * lotteries on restart.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Floor events: the timed lottery, completing an event, restoring events.
public class EventTests
{
	static ApplicationData App { get { return ApplicationDataManager.AppData; } }

	// the running-event count is static in EventManager: a new game starts from none
	static void ClearCount()
	{
		// The private static field is found by name. Static fields take null as the target, and 0
		// sets the count back to none.
		typeof( EventManager ).GetField( "eventCount", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, 0 );
	}

	static void Restart()
	{
		// Cleared before Start so events restored from the save are counted from zero, not on top
		// of the last game's count.
		ClearCount();
		TestGame.Start();
		Host.Run( 0.2f );
	}

	static void NewTower( params int[] industries )
	{
		ClearCount();
		EntranceTests.NewTower( industries );
	}

	static void PassLotteryTime()
	{
		// One second in the past makes the lottery due when the following frame checks it.
		EventManager.Instance.StartTime = DateTime.Now.AddSeconds( -1 );
		Host.Frame();
	}

	static int EventFloors()
	{
		int count = 0;
		// seq starts at 1, so the entrance (seq 0) is never counted.
		for( int seq = 1; seq < FloorManager.FloorCount; seq++ ) {
			if( FloorManager.GetFloorData( FloorManager.FloorOffset + seq ).IsEvent() ) {
				count++;
			}
		}
		return count;
	}

	// a shop floor with nobody to borrow: only event 1 (a new avatar) fits
	static FloorData FirstEventFloor()
	{
		for( int seq = 1; seq < FloorManager.FloorCount; seq++ ) {
			FloorData data = FloorManager.GetFloorData( FloorManager.FloorOffset + seq );
			if( data.IsEvent() ) {
				return data;
			}
		}
		// null when no floor carries an event.
		return null;
	}

	[Fact]
	public void LotteryStartsEventsUpToFiveButNotBeforeTheTutorialOrInBattle()
	{
		// Here no tutorial is finished, and the six floors get industries i % 4 + 1, that is 2, 3,
		// 4, 1, 2, 3. A due lottery still starts nothing.
		TestGame.NewDataPath();
		Restart();
		for( int i = 1; i <= 6; i++ ) {
			FloorManager.Instance.BuildFloor( i % 4 + 1 );
		}
		PassLotteryTime();
		Assert.Equal( 0, EventManager.EventCount );

		NewTower( 1, 2, 3, 4, 1, 2 );
		App.BattleMode = true;
		PassLotteryTime();
		Assert.Equal( 0, EventManager.EventCount );
		App.BattleMode = false;

		// Cleared first so the Contains below proves that this lottery played se_event.
		BriterenSoundManager.Played.Clear();
		PassLotteryTime();
		Assert.Equal( 1, EventManager.EventCount );
		Assert.Equal( 1, EventFloors() );
		Assert.Contains( "se_event", BriterenSoundManager.Played );
		FloorData data = FirstEventFloor();
		Transform criminal = FloorManager.GetFloorTransform( data.Floor ).Find( "CriminalEventAvatar" );
		Assert.NotNull( criminal );
		Assert.Equal( "1", data.EventId );

		// Forty more lotteries never take the count outside 1 to 5. The count ends at 5, and the
		// floors and the saved event rows agree.
		for( int i = 0; i < 40; i++ ) {
			PassLotteryTime();
			Assert.InRange( EventManager.EventCount, 1, 5 );
		}
		Assert.Equal( 5, EventManager.EventCount );
		Assert.Equal( 5, EventFloors() );
		Assert.Equal( 5, CrazyTowerDatabaseHelper.Instance.SelectEventData().Count );
	}

	[Fact]
	public void TappingTheEventFloorPaysJewelsAndGivesTheBorrowedAvatarBack()
	{
		NewTower( 0, 1 );
		Assert.True( AvatarManager.Instance.AddAvatar( 11 ) );
		// The resident's home position is kept to show it returns there when the event ends.
		Vector3 home = FloorManager.Instance.GetBelongAvatar( 11 ).transform.position;
		// event 2 borrows the resident; saved, it starts again with the tower
		CrazyTowerDatabaseHelper.Instance.InsertEventData( new EventData( 2, 1 ), "residential" );
		Restart();
		Assert.Equal( 1, EventManager.EventCount );
		FloorController fc = FloorManager.GetFloorController( 11 );
		GameObject resident = FloorManager.Instance.GetBelongAvatar( 11 );
		AvatarController ac = resident.GetComponent<AvatarController>();
		// While the event runs, the borrowed resident plays "hanged" and wears the a005
		// decoration. Both are undone after the tap.
		Assert.Equal( "hanged", ac.AnimationName );
		Assert.Equal( "a005", ac.decoH.CurrentSpriteName );
		GameObject criminal = fc.transform.Find( "CriminalEventAvatar" ).gameObject;
		int jewels = App.Jewel;

		Assert.True( EZInput.Tap( fc.gameObject ) );
		Host.Frame();
		// Completing event 2 pays 2 jewels and writes CompleteEvent with 2 into the marquee.
		Assert.Equal( jewels + 2, App.Jewel );
		Assert.Equal( string.Format( LanguageLibrary.GetText( "CompleteEvent" ), 2 ), UIController.Instance.marqueeLabel.Text );
		Assert.Equal( home, resident.transform.position );
		Assert.Equal( "wait", ac.AnimationName );
		Assert.True( ac.decoH.IsHidden() || ac.decoH.CurrentSpriteName != "a005" );
		Assert.False( criminal.active );
		Assert.Equal( 0, EventManager.EventCount );
		// The event is cleared everywhere: the floor data, the count and the saved rows.
		Assert.False( FloorManager.GetFloorData( 11 ).IsEvent() );
		Assert.Empty( CrazyTowerDatabaseHelper.Instance.SelectEventData() );

		// the owner's room has no event: its tap opens the lovers' list
		Assert.True( EZInput.Tap( GameObject.Find( "/FloorManager/OwnerRoom" ) ) );
		Host.Frame();
		Assert.True( GameObject.Find( "/UIController/LoverListMenuPanel" ).active );
	}

	[Fact]
	public void EventsAndTheNextLotteryTimeComeBackAfterARestartWithMissedLotteriesRun()
	{
		NewTower( 1, 2, 3, 4, 1, 2 );
		// The extra frame lets the lottery save the next lottery time, which must lie ahead.
		PassLotteryTime();
		Host.Frame();
		int floor = FirstEventFloor().Floor;
		DateTime next = CrazyTowerDatabaseHelper.Instance.SelectNextEventTime();
		Assert.True( next > DateTime.Now );

		Restart();
		Assert.Equal( 1, EventManager.EventCount );
		Assert.True( FloorManager.GetFloorData( floor ).IsEvent() );
		Assert.NotNull( FloorManager.GetFloorTransform( floor ).Find( "CriminalEventAvatar" ) );
		// On restart the saved next time comes back as StartTime, within a second either way.
		Assert.InRange( ( EventManager.Instance.StartTime - next ).TotalSeconds, -1, 1 );

		// one interval and 100 s past the saved time: the lottery then and one more
		CrazyTowerDatabaseHelper.Instance.InsertNextEventTime( DateTime.Now.AddSeconds( -GameParameter.Instance.EventLotterySecond - 100 ) );
		Restart();
		// One event is kept and two missed lotteries are run, so 1 + 2 = 3.
		Assert.Equal( 3, EventManager.EventCount );
		Assert.Equal( EventManager.EventCount, EventFloors() );
	}
}
