using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameTables;
using CrazyTowerDatabase;

/// <summary>
/// Reads and writes the player's saved records.
/// </summary>
public class CrazyTowerDatabaseHelper
{
	static CrazyTowerDatabaseHelper instance;

	public static CrazyTowerDatabaseHelper Instance {
		get {
			if( instance == null ) {
				instance = new CrazyTowerDatabaseHelper();
			}
			return instance;
		}
	}

	MiscellEntity miscell;

	// The player record (coins, jewels, levels, GUID, event time), null when none is saved.
	// One shared object: change its fields and pass it to UpdateMiscell.
	public MiscellEntity SelectMiscell()
	{
		if( miscell == null ) {
			miscell = MiscellEntityManager.GetEntity();
		}
		return miscell;
	}

	// forget the cached records (after the database changed under them)
	public void ClearCache()
	{
		miscell = null;
	}

	public void UpdateMiscell(MiscellEntity entity)
	{
		miscell = entity;
		entity.update_time = DateTime.Now;
		DatabaseFactory.GetInstance().StoreObject(entity);
	}

	// tutorial flags; null when none is saved
	public TutorialEntity SelectTutorial()
	{
		return DatabaseFactory.GetInstance().Cast<TutorialEntity>().FirstOrDefault();
	}

	public void UpdateTutorial(TutorialEntity entity)
	{
		DatabaseFactory.GetInstance().StoreObject(entity);
	}

	// entrance and events

	// play statistics; a new record when none is saved
	public AnalyticEntity SelectAnalytic()
	{
		AnalyticEntity entity = DatabaseFactory.GetInstance().Cast<AnalyticEntity>().FirstOrDefault();
		return entity ?? new AnalyticEntity();
	}

	public void UpdateAnalytic(AnalyticEntity entity)
	{
		entity.update_time = DateTime.Now;
		DatabaseFactory.GetInstance().StoreObject(entity);
	}

	// one more slot play
	public void PlaySlot()
	{
		AnalyticEntity entity = SelectAnalytic();
		entity.slot_played++;
		UpdateAnalytic(entity);
	}

	// the events running on floors (status 1)
	public List<EventData> SelectEventData()
	{
		List<EventData> list = new List<EventData>();
		foreach( EventEntity entity in EventEntityManager.GetEntities() ) {
			if( entity.event_status == 1 ) {
				list.Add(new EventData(int.Parse(entity.event_id), entity.floor_seq));
			}
		}
		return list;
	}

	public void InsertEventData(EventData data, string floorId)
	{
		EventEntity entity = new EventEntity();
		entity.event_id = data.ID.ToString();
		entity.floor_id = floorId;
		entity.floor_seq = data.FloorSeq;
		entity.event_status = 1;
		entity.event_creation_time = DateTime.Now;
		EventEntityManager.SaveEntity(entity);
	}

	// the event of this floor is over
	public void DeleteEventData(int floorSeq)
	{
		foreach( EventEntity entity in EventEntityManager.GetEntities() ) {
			if( entity.floor_seq == floorSeq && entity.event_status == 1 ) {
				entity.event_status = 0;
				EventEntityManager.SaveEntity(entity);
			}
		}
	}

	// two floors changed places: their running events go with them
	public void SwapEventFloor(int seqA, int seqB)
	{
		foreach( EventEntity entity in EventEntityManager.GetEntities() ) {
			if( entity.event_status == 1 && ( entity.floor_seq == seqA || entity.floor_seq == seqB ) ) {
				entity.floor_seq = entity.floor_seq == seqA ? seqB : seqA;
				EventEntityManager.SaveEntity(entity);
			}
		}
	}

	public void InsertNextEventTime(DateTime time)
	{
		MiscellEntity entity = SelectMiscell();
		entity.next_event_time = time;
		UpdateMiscell(entity);
	}

	// never saved: now (no lottery was missed)
	public DateTime SelectNextEventTime()
	{
		DateTime time = SelectMiscell().next_event_time;
		return time == default(DateTime) ? DateTime.Now : time;
	}

	// floors: saved floors in sequence order
	public List<FloorEntity> SelectFloors()
	{
		return DatabaseFactory.GetInstance().Cast<FloorEntity>().OrderBy( e => e.floor_seq ).ToList();
	}

	// stores one floor; a new record gets its OID here
	public void UpdateFloor(FloorEntity entity)
	{
		DatabaseFactory.GetInstance().StoreObject(entity);
	}

	// --- friends and save files ---

	static string userGUID;
	static string userGUIDPath;

	// the player's id as last read, for the database it was read from; empty before SelectGUID
	public static string UserGUID {
		get {
			return userGUIDPath != null && userGUIDPath == DatabaseFactory.siaqodbPath ? userGUID : string.Empty;
		}
	}

	// sent with a visit; the server answers an older one with {"status":"version"}
	public static string ApplicationVersion {
		get { return "1.0.0"; }
	}

	// the player's id, made once and kept in the player record
	public string SelectGUID()
	{
		MiscellEntity entity = SelectMiscell();
		if( string.IsNullOrEmpty( entity.user_uid ) ) {
			entity.user_uid = Guid.NewGuid().ToString( "N" );
			UpdateMiscell( entity );
		}
		userGUID = entity.user_uid;
		userGUIDPath = DatabaseFactory.siaqodbPath;
		return userGUID;
	}

	// closes the player's database so its files can be replaced; the next read opens them anew
	public void DropAllTables()
	{
		DatabaseFactory.CloseDatabase();
		ClearCache();
		userGUIDPath = null;
	}

	// a friend's tower could not be read: the friend menu shows its error
	public void DisplayError()
	{
		Debug.LogError( "Friend tower file error" );
		UIFriendTowerMenuController menu = (UIFriendTowerMenuController)UnityEngine.Object.FindObjectOfType( typeof( UIFriendTowerMenuController ) );
		if( menu != null ) {
			menu.SendMessage( "DisplayNetworkError" );
		}
	}

	// back from a friend's tower: lucky time on the marquee
	public void DisplayLuckyTime()
	{
		UIController.Instance.SetMarquee( LanguageLibrary.GetText( "LuckyTimeMsg" ) );
	}

	// saves the player's floors (and with save, the player record) before leaving the tower
	public void UpdateAllTables(List<FloorEntity> floors, bool save)
	{
		Sqo.Siaqodb siaqodb = DatabaseFactory.GetInstance();
		Sqo.Transactions.Transaction transaction = siaqodb.BeginTransaction();
		foreach( FloorEntity floor in floors ) {
			siaqodb.StoreObject( floor, transaction );
		}
		transaction.Commit();
		if( save && SelectMiscell() != null ) {
			UpdateMiscell( SelectMiscell() );
		}
	}

	public void InsertTowerCodeFriend(string towerCode, string friendUid)
	{
		InsertFriend( 1, towerCode, friendUid );
	}

	public void InsertFacebookFriend(string facebookId, string friendUid)
	{
		InsertFriend( 2, facebookId, friendUid );
	}

	public void InsertTwitterFriend(string twitterId, string friendUid)
	{
		InsertFriend( 3, twitterId, friendUid );
	}

	// one record a friend and category (1 tower code, 2 Facebook, 3 Twitter)
	void InsertFriend(int category, string subId, string friendUid)
	{
		Sqo.Siaqodb siaqodb = DatabaseFactory.GetInstance();
		SNSFriendsEntity entity = siaqodb.Cast<SNSFriendsEntity>().FirstOrDefault( f => f.friend_category == category && f.friend_guid == friendUid );
		if( entity == null ) {
			entity = new SNSFriendsEntity();
			entity.friend_category = category;
			entity.friend_guid = friendUid;
			entity.insert_time = DateTime.Now;
			entity.last_jewel_gift_time = DateTime.MinValue;
		}
		entity.friend_sub_id = subId;
		siaqodb.StoreObject( entity );
	}

	// the saved score of the attacks on a rival tower; null when none is saved
	public BattleScoreData SelectBattleInfo(int towerId)
	{
		AttackEntity entity = DatabaseFactory.GetInstance().Cast<AttackEntity>().FirstOrDefault( a => a.rival_id == towerId );
		return entity != null ? new BattleScoreData( entity ) : null;
	}

	// residents ------------------------------------------------------------

	/// <summary>
	/// Saves a resident: its record and the links to its flat and its work floor (sequence
	/// numbers; -1 when jobless).
	/// </summary>
	public void InsertAvatarInfo(AvatarData data)
	{
		Sqo.Siaqodb siaqodb = DatabaseFactory.GetInstance();
		AvatarEntity entity = AvatarEntityManager.GetEntity( data.DataKey ) ?? new AvatarEntity();
		ToAvatarEntity( data, entity );
		AvatarEntityManager.SaveEntity( entity );
		ResidentialFloorEntity home = ResidentialFloorEntityManager.GetEntity( data.DataKey ) ?? new ResidentialFloorEntity();
		home.avatar_name_id = data.DataKey;
		home.floor_seq = data.InvolvedFloor - FloorManager.FloorOffset;
		ResidentialFloorEntityManager.SaveEntity( home );
		WorkFloorEntity work = siaqodb.Cast<WorkFloorEntity>().FirstOrDefault( w => w.avatar_name_id == data.DataKey ) ?? new WorkFloorEntity();
		work.avatar_name_id = data.DataKey;
		work.floor_seq = data.IsJobless() ? -1 : data.WorkFloor - FloorManager.FloorOffset;
		siaqodb.StoreObject( work );
	}

	/// <summary>
	/// Reads the saved residents into AvatarManager.AvatarDataList, after the floors: a resident
	/// whose flat no longer lists it has left.
	/// </summary>
	public void SelectAvatarInfo()
	{
		AvatarManager.ClearDataList();
		foreach( AvatarEntity entity in AvatarEntityManager.GetEntities() ) {
			AvatarData data = ToAvatarData( entity );
			ResidentialFloorData rfd = FloorManager.GetFloorData( data.InvolvedFloor ) as ResidentialFloorData;
			if( data.IsNormal && ( rfd == null || Array.IndexOf( rfd.stayList, data.DataKey ) < 0 ) ) {
				continue;
			}
			AvatarManager.AvatarDataList[ data.DataKey ] = data;
		}
	}

	static int[] ToArray(Color32 c)
	{
		return new int[] { c.r, c.g, c.b, c.a };
	}

	static Color32 ToColor(int[] c)
	{
		return c == null || c.Length < 4 ? new Color32( 255, 255, 255, 255 ) : new Color32( (byte)c[0], (byte)c[1], (byte)c[2], (byte)c[3] );
	}

	public static void ToAvatarEntity(AvatarData data, AvatarEntity e)
	{
		e.avatar_id = data.AvatarId ?? string.Empty;
		e.avatar_name_id = data.DataKey;
		e.avatar_lastname_id = data.LastNameId;
		e.avatar_firstname_id = data.FirstNameId;
		e.avatar_name_j = data.AvatarNameJ;
		e.avatar_name_e = data.AvatarNameE;
		e.avatar_type = data.AvatarType;
		e.food = data.Food;
		e.entertainment = data.Entertainment;
		e.service = data.Service;
		e.retail = data.Retail;
		e.max_craziness = data.MaxCraziness;
		e.favorite_industry = data.FavoriteIndustry;
		e.residential_floor = data.InvolvedFloor;
		e.work_floor = data.WorkFloor;
		e.localOrderInFloor = data.LocalOrderInFloor;
		e.head = data.HeadId;
		e.body = data.BodyId;
		e.body2 = data.BodyId2;
		e.arm_l = data.LeftArmId;
		e.arm_l2 = data.LeftArmId2;
		e.arm_r = data.RightArmId;
		e.arm_r2 = data.RightArmId2;
		e.leg_l = data.LeftLegId;
		e.leg_l2 = data.LeftLegId2;
		e.leg_r = data.RightLegId;
		e.leg_r2 = data.RightLegId2;
		e.deco_h = data.DecoH;
		e.deco_b = data.DecoB;
		e.weapon_l = data.WeaponL;
		e.weapon_r = data.WeaponR;
		e.avatar_rgb = ToArray( data.DressColor );
		e.head_rgb = ToArray( data.SkinColor );
		e.extra1i = data.IsBody2SkinColor;
		e.extra2i = data.Gender;
		e.twitter_id = data.TwitterId ?? string.Empty;
		e.facebook_id = data.FacebookId ?? string.Empty;
		e.tension_value = data.Tension;
		e.tension_time = data.TensionTime;
	}

	public static AvatarData ToAvatarData(AvatarEntity e)
	{
		AvatarData data = new AvatarData();
		data.AvatarId = e.avatar_id;
		data.DataKey = e.avatar_name_id;
		data.LastNameId = e.avatar_lastname_id;
		data.FirstNameId = e.avatar_firstname_id;
		data.AvatarNameJ = e.avatar_name_j;
		data.AvatarNameE = e.avatar_name_e;
		data.AvatarType = e.avatar_type;
		data.Food = e.food;
		data.Entertainment = e.entertainment;
		data.Service = e.service;
		data.Retail = e.retail;
		data.MaxCraziness = e.max_craziness;
		data.FavoriteIndustry = e.favorite_industry;
		data.InvolvedFloor = e.residential_floor;
		data.DrawingFloor = e.residential_floor;
		data.LocalOrderInFloor = e.localOrderInFloor;
		data.HeadId = e.head;
		data.BodyId = e.body;
		data.BodyId2 = e.body2;
		data.LeftArmId = e.arm_l;
		data.LeftArmId2 = e.arm_l2;
		data.RightArmId = e.arm_r;
		data.RightArmId2 = e.arm_r2;
		data.LeftLegId = e.leg_l;
		data.LeftLegId2 = e.leg_l2;
		data.RightLegId = e.leg_r;
		data.RightLegId2 = e.leg_r2;
		data.DecoH = e.deco_h;
		data.DecoB = e.deco_b;
		data.WeaponL = e.weapon_l;
		data.WeaponR = e.weapon_r;
		data.DressColor = ToColor( e.avatar_rgb );
		data.SkinColor = ToColor( e.head_rgb );
		data.IsBody2SkinColor = e.extra1i;
		data.Gender = e.extra2i;
		data.TwitterId = e.twitter_id;
		data.FacebookId = e.facebook_id;
		data.Tension = e.tension_value;
		data.TensionTime = e.tension_time;
		return data;
	}

	// bought avatar parts ----------------------------------------------------

	public bool IsPurchasedItem(string itemId)
	{
		return DatabaseFactory.GetInstance().Cast<PurchasedItemEntity>().Any( p => p.item_id == itemId );
	}

	public void InsertPurchasedItem(string itemId)
	{
		PurchasedItemEntity entity = new PurchasedItemEntity();
		entity.item_id = itemId;
		entity.extra_time1 = DateTime.MinValue;
		entity.extra_time2 = DateTime.MinValue;
		DatabaseFactory.GetInstance().StoreObject( entity );
	}
}
