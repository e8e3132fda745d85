/*
 * Tests call the entity managers and DatabaseFactory directly against a new, empty data folder for
 * each test. Avatar builds records with given floors, and Ids turns results into sorted name ids
 * so storage order does not affect the checks. The tests cover read-back of stored fields, floor
 * range queries, ordering, partial saves, id lists, and the event, miscell and residential-floor
 * managers. They also check that the friend database is kept apart from the player's, and that
 * store files carry the names SaveFileManager holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Xunit;
using UnityEngine;
using GameTables;
using CrazyTowerDatabase;

// The database library's jobs, through DatabaseFactory and the record managers.
public class DatabaseTests
{
	readonly string dataPath;

	/// <summary>
	/// xUnit creates a new instance for every test, so each test starts after Host.Reset with its
	/// own empty data folder.
	/// </summary>
	public DatabaseTests()
	{
		Host.Reset();
		dataPath = TestGame.NewDataPath();
	}

	/// <summary>
	/// Both SNS ids default to empty strings, which the id lists leave out, and the name id equals
	/// the given id.
	/// </summary>
	static AvatarEntity Avatar( string id, int home, int work, int order = 0 )
	{
		AvatarEntity a = new AvatarEntity();
		a.avatar_id = id; a.avatar_name_id = id; a.residential_floor = home; a.work_floor = work;
		a.localOrderInFloor = order; a.twitter_id = string.Empty; a.facebook_id = string.Empty;
		return a;
	}

	static string[] Ids( IEnumerable<AvatarEntity> list )
	{
		return list.Select( a => a.avatar_name_id ).OrderBy( s => s ).ToArray();
	}

	// --- avatars ---

	[Fact]
	public void AvatarsAreStoredAndReadBack()
	{
		AvatarEntity a = Avatar( "a1", 3, 5 );
		a.avatar_rgb = new int[] { 1, 2, 3 };
		a.is_battle = true;
		// The value is UTC and has milliseconds, so the check covers both the exact instant and
		// its Kind surviving storage.
		a.begin_heal_time = new DateTime( 2026, 12, 14, 23, 59, 58, 123, DateTimeKind.Utc );
		AvatarEntityManager.SaveEntity( a );
		AvatarEntityManager.SaveEntities( new List<AvatarEntity> { Avatar( "a2", 3, 0 ), Avatar( "a3", 4, 0 ) } );
		// A record with a null avatar_id, saved without commit, still counts: GetEntities lists
		// three records, while the name id and unique id lists have four.
		AvatarEntity noId = Avatar( null, 4, 0 );
		noId.avatar_name_id = "n1";
		AvatarEntityManager.SaveEntityWithoutCommit( noId );

		Assert.Equal( new[] { "a1", "a2", "a3" }, Ids( AvatarEntityManager.GetEntities() ) );
		Assert.Equal( 4, AvatarEntityManager.GetAvatarNameIds().Count );
		Assert.Equal( 4, AvatarEntityManager.GetUniqueIdList().Distinct().Count() );
		AvatarEntity back = AvatarEntityManager.GetEntity( "a1" );
		Assert.Equal( a.OID, back.OID );
		Assert.Equal( new[] { 1, 2, 3 }, back.avatar_rgb );
		Assert.True( back.is_battle );
		Assert.Equal( a.begin_heal_time, back.begin_heal_time );
		Assert.Equal( DateTimeKind.Utc, back.begin_heal_time.Kind );
		Assert.Null( AvatarEntityManager.GetEntity( "none" ) );

		// Saving a stored avatar again replaces it (same OID).
		back.food = 42;
		AvatarEntityManager.SaveEntity( back );
		Assert.Equal( 4, AvatarEntityManager.GetAvatarNameIds().Count );
		Assert.Equal( 42, AvatarEntityManager.GetEntity( "a1" ).food );
	}

	[Fact]
	public void FloorRangesAreHalfOpenOnOppositeEnds()
	{
		AvatarEntityManager.SaveEntities( new List<AvatarEntity> {
			Avatar( "h10", 10, 0 ), Avatar( "h11", 11, 0 ), Avatar( "h20", 20, 0 ),
			Avatar( "w10", 1, 10 ), Avatar( "w20", 1, 20 ), Avatar( "both", 12, 15 ) } );

		// GetEntities(10, 20) takes home floors 11 through 20 (h11, h20, both) and work floor 20
		// (w20), but not floor 10. GetEntitiesForDown takes 10 through 19 instead (h10, h11, w10,
		// both), leaving out h20 and w20.
		Assert.Equal( new[] { "both", "h11", "h20", "w20" }, Ids( AvatarEntityManager.GetEntities( 10, 20 ) ) );
		Assert.Equal( new[] { "both", "h10", "h11", "w10" }, Ids( AvatarEntityManager.GetEntitiesForDown( 10, 20 ) ) );
	}

	[Fact]
	public void ResidentsComeSortedByLocalOrder()
	{
		AvatarEntityManager.SaveEntities( new List<AvatarEntity> {
			Avatar( "c", 7, 0, 2 ), Avatar( "a", 7, 9, 0 ), Avatar( "x", 8, 7, 0 ), Avatar( "b", 7, 0, 1 ) } );

		// Residential entities on floor 7 come in localOrder (a=0, b=1, c=2). GetResidents keeps
		// storage order (c, a, b). "x", who works on floor 7, counts as commercial there.
		Assert.Equal( new[] { "a", "b", "c" }, AvatarEntityManager.GetResidentialEntities( 7 ).Select( e => e.avatar_name_id ).ToArray() );
		Assert.Equal( new[] { "c", "a", "b" }, AvatarEntityManager.GetResidents( 7 ).Select( e => e.avatar_name_id ).ToArray() );
		Assert.Equal( new[] { "x" }, Ids( AvatarEntityManager.GetCommercialEntities( 7 ) ) );
		Assert.Equal( new[] { "a" }, Ids( AvatarEntityManager.GetWorkers( 9 ) ) );
	}

	[Fact]
	public void HomeOnlyAndWorkOnlyWriteOneField()
	{
		AvatarEntity a = Avatar( "a", 2, 3 );
		AvatarEntityManager.SaveEntity( a );

		a.residential_floor = 5; a.work_floor = 6; a.food = 9;
		AvatarEntityManager.SaveEntityHomeOnly( a );
		AvatarEntity back = AvatarEntityManager.GetEntity( "a" );
		// HomeOnly writes only the residential floor: work stays 3 and food stays 0, although the
		// object now holds 6 and 9.
		Assert.Equal( new[] { 5, 3, 0 }, new[] { back.residential_floor, back.work_floor, back.food } );

		AvatarEntityManager.SaveEntityWorkOnly( a );
		back = AvatarEntityManager.GetEntity( "a" );
		Assert.Equal( new[] { 5, 6, 0 }, new[] { back.residential_floor, back.work_floor, back.food } );
	}

	[Fact]
	public void JoblessBattleAndSnsIdLists()
	{
		AvatarEntity t = Avatar( "t", 1, 0 ); t.twitter_id = "tw1"; t.is_battle = true;
		AvatarEntity f = Avatar( "f", 1, 4 ); f.facebook_id = "fb1";
		AvatarEntity n = Avatar( "n", 1, 4 ); n.twitter_id = null;
		AvatarEntityManager.SaveEntities( new List<AvatarEntity> { t, f, n } );

		// Only "t" has work floor 0, so it is the one jobless avatar. It is also the only one
		// marked for battle.
		Assert.Equal( new[] { "t" }, AvatarEntityManager.GetJoblessAvatarNameIds().ToArray() );
		Assert.Equal( new[] { "t" }, Ids( AvatarEntityManager.GetBattleMember() ) );
		// Only empty ids are left out: a null id stays in the list.
		Assert.Equal( new[] { "tw1", null }, AvatarEntityManager.GetTwitterIdList().ToArray() );
		Assert.Equal( new[] { "fb1" }, AvatarEntityManager.GetFacebookIdList().ToArray() );
	}

	// --- events, settings, floor records ---

	[Fact]
	public void EventsByIdAndByFloor()
	{
		foreach( string id in new[] { "e1", "e2" } ) {
			EventEntity e = new EventEntity();
			e.event_id = id; e.floor_id = "floor_" + id; e.event_creation_time = new DateTime( 2026, 1, 2, 3, 4, 5 );
			EventEntityManager.SaveEntity( e );
		}

		Assert.Equal( 2, EventEntityManager.GetEntities().Count );
		Assert.Equal( "floor_e2", EventEntityManager.GetEntity( "e2" ).floor_id );
		Assert.Equal( "e1", EventEntityManager.GetEntityByFloorId( "floor_e1" ).event_id );
		Assert.Equal( new DateTime( 2026, 1, 2, 3, 4, 5 ), EventEntityManager.GetEntity( "e1" ).event_creation_time );
		Assert.Null( EventEntityManager.GetEntity( "e3" ) );
		Assert.Null( EventEntityManager.GetEntityByFloorId( "floor_e3" ) );
	}

	[Fact]
	public void NewestMiscellByUpdateTime()
	{
		Assert.Null( MiscellEntityManager.GetEntity() );
		// The records are stored out of order (days 3, 9, 5), so the result must come from
		// update_time and not from insertion order. Day 9 gives coin 9.25 and duration 3.
		foreach( int day in new[] { 3, 9, 5 } ) {
			MiscellEntity m = new MiscellEntity();
			m.update_time = new DateTime( 2026, 12, day ); m.coin = day + 0.25; m.lucky_time_duration = day / 3f;
			m.config_push_notification = new[] { true, false };
			DatabaseFactory.GetInstance().StoreObject( m );
		}

		MiscellEntity newest = MiscellEntityManager.GetEntity();
		Assert.Equal( new DateTime( 2026, 12, 9 ), newest.update_time );
		Assert.Equal( 9.25, newest.coin );
		Assert.Equal( 9 / 3f, newest.lucky_time_duration );
		Assert.Equal( new[] { true, false }, newest.config_push_notification );
		// config_se is never set here, yet it reads back true.
		Assert.True( newest.config_se );
	}

	[Fact]
	public void ResidentialFloorRecords()
	{
		// A record with a null avatar name id is stored, kept in its place in the list, and found
		// by GetEntity(null).
		foreach( string id in new[] { "r1", null, "r2" } ) {
			ResidentialFloorEntity r = new ResidentialFloorEntity();
			r.avatar_name_id = id; r.floor_seq = id == null ? 0 : 3;
			ResidentialFloorEntityManager.SaveEntity( r );
		}

		Assert.Equal( new[] { "r1", null, "r2" }, ResidentialFloorEntityManager.GetEntities().Select( r => r.avatar_name_id ).ToArray() );
		Assert.Equal( 3, ResidentialFloorEntityManager.GetEntity( "r2" ).floor_seq );
		Assert.Equal( 0, ResidentialFloorEntityManager.GetEntity( null ).floor_seq );
		Assert.Null( ResidentialFloorEntityManager.GetEntity( "r3" ) );
	}

	// --- the player's and the friend's databases, and the files ---

	[Fact]
	public void FriendDatabaseIsKeptApartFromThePlayers()
	{
		AvatarEntityManager.SaveEntity( Avatar( "mine", 2, 0 ) );
		// Records stored through GetFriendInstance are read only by the Friend methods. After
		// SwitchToUserDatabase the player's data has just "mine" and no miscell record.
		DatabaseFactory.SwitchToFriendDatabase();
		DatabaseFactory.GetFriendInstance().StoreObject( Avatar( "friend", 2, 0 ) );
		MiscellEntity m = new MiscellEntity();
		m.user_name = "Friend";
		DatabaseFactory.GetFriendInstance().StoreObject( m );

		Assert.Equal( new[] { "friend" }, Ids( AvatarEntityManager.GetFriendEntities() ) );
		Assert.Equal( new[] { "friend" }, Ids( AvatarEntityManager.GetFriendResidents( 2 ) ) );
		Assert.Equal( "Friend", MiscellEntityManager.GetFriendEntity().user_name );
		DatabaseFactory.SwitchToUserDatabase();
		Assert.Equal( new[] { "mine" }, Ids( AvatarEntityManager.GetEntities() ) );
		Assert.Null( MiscellEntityManager.GetEntity() );
		Assert.True( File.Exists( Path.Combine( dataPath, "DatabaseTemp", "GameTables.AvatarEntity.GameTables.esqo" ) ) );
	}

	[Fact]
	public void StoreFilesCarryTheNamesSaveFileManagerLists()
	{
		StoreOneOfEach();
		SaveFileManager manager = new GameObject( "SaveFileManager" ).AddComponent<SaveFileManager>();
		// The private instance fields FILENAME_*_TABLE are read by reflection, and each name must
		// be a file in the Database folder.
		string[] names = new[] { "AVATAR", "FLOOR", "MISCELL", "RESIDENTIAL" }
			.Select( n => (string)typeof( SaveFileManager ).GetField( "FILENAME_" + n + "_TABLE", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( manager ) )
			.ToArray();
		string[] files = Directory.GetFiles( Path.Combine( dataPath, "Database" ) ).Select( Path.GetFileName ).ToArray();

		Assert.Equal( "GameTables.AvatarEntity.GameTables.esqo", names[0] );
		Assert.All( names, n => Assert.Contains( n, files ) );
		Assert.Contains( "GameTables.WorkFloorEntity.GameTables.esqo", files );
	}

	/// <summary>
	/// One default record of each type is stored, so every table's file exists in the Database
	/// folder.
	/// </summary>
	static void StoreOneOfEach()
	{
		var db = DatabaseFactory.GetInstance();
		foreach( object o in new object[] { new AvatarEntity(), new FloorEntity(), new MiscellEntity(), new ResidentialFloorEntity(), new WorkFloorEntity() } )
			db.StoreObject( o );
	}
}
