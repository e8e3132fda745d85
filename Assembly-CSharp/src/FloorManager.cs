using UnityEngine;
using System;
using System.Collections.Generic;
using GameTables;

/// <summary>
/// The tower's floors. Floor numbers are 10 + sequence (the entrance is sequence 0, floor 10);
/// display numbers are sequence + 1. Above the floors are the lot for a new floor (floor 0) and
/// the owner's room (floor 9). Floors are
/// restored from the database when the manager wakes and saved on every change.
/// </summary>
public class FloorManager : MonoBehaviour
{
	public const int FloorOffset = 10;
	public const int OwnerRoomFloor = 9;
	public const int MoveFloorJewel = 1;
	// jewel usage codes of the floor actions
	public const int UsageQuick = 30;
	public const int UsageMoveFloor = 50;
	public const int UsageFloorBonus = 60;

	public GameObject floorPrefab;
	public GameObject entrancePrefab;
	public GameObject ownerRoomPrefab;
	public AudioClip seBuild;

	static FloorManager self = null;
	static List<FloorData> floorList = new List<FloorData>();
	static FloorData ownerRoomData = null;
	static Dictionary<int, FloorController> controllers = new Dictionary<int, FloorController>();
	static DateTime baseTime = DateTime.Now;

	Dictionary<string, tk2dSpriteCollectionData> collections = new Dictionary<string, tk2dSpriteCollectionData>();
	GameObject ownerRoom;
	GameObject newFloor;
	int moveFrom = -1;
	int rank = -1;

	public static FloorManager Instance
	{
		get { return self; }
	}

	// the game clock: wall time at start (or the last floor save, if later) plus game time
	public static DateTime Now
	{
		get { return baseTime.AddSeconds( Time.time ); }
	}

	public static float FloorHeight
	{
		get { return 1.0f; }
	}

	public static int FloorCount
	{
		get { return floorList.Count; }
	}

	public bool IsMoving
	{
		get { return moveFrom > 0; }
	}

	void Awake()
	{
		self = this;
		baseTime = DateTime.Now.AddSeconds( -Time.time );
		Restore();
	}

	void OnDestroy()
	{
		if( self == this ) {
			self = null;
		}
	}

	void Update()
	{
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			if( cfd != null ) {
				Tick( cfd );
			}
		}
	}

	// restores the saved floors (a new tower has the entrance only) and builds their objects
	void Restore()
	{
		floorList.Clear();
		controllers.Clear();
		foreach( FloorEntity entity in CrazyTowerDatabaseHelper.Instance.SelectFloors() ) {
			floorList.Add( FromEntity( entity ) );
			// the clock goes on from the last save when game time ran ahead of the wall clock
			if( entity.extra_time1 > Now ) {
				baseTime = entity.extra_time1.AddSeconds( -Time.time );
			}
		}
		if( floorList.Count == 0 ) {
			FloorData entrance = new FloorData();
			entrance.FloorType = ( int )FloorData.EFloorType.eEntrance;
			entrance.FloorId = "entrance";
			floorList.Add( entrance );
			SaveFloor( entrance );
		}
		foreach( FloorData data in floorList ) {
			CreateFloorObject( data );
		}
		// the lot on the top where a new floor is built (floor 0: "a new floor")
		if( floorPrefab != null ) {
			newFloor = Instantiate( floorPrefab ) as GameObject;
			newFloor.name = "NewFloor";
			newFloor.transform.parent = transform;
			newFloor.GetComponent<FloorController>().Floor = 0;
		}
		ownerRoomData = new FloorData();
		ownerRoomData.FloorType = ( int )FloorData.EFloorType.eOwnerRoom;
		ownerRoomData.FloorId = "ownerroom";
		ownerRoomData.FloorSeq = OwnerRoomFloor - FloorOffset;
		if( ownerRoomPrefab != null ) {
			ownerRoom = Instantiate( ownerRoomPrefab ) as GameObject;
			ownerRoom.name = "OwnerRoom";
			ownerRoom.transform.parent = transform;
			FloorController ctrl = ownerRoom.GetComponent<FloorController>();
			ctrl.Floor = OwnerRoomFloor;
			controllers[ OwnerRoomFloor ] = ctrl;
		}
		PlaceOwnerRoom();
		UpdateRank();
	}

	void CreateFloorObject( FloorData data )
	{
		GameObject prefab = data.FloorSeq == 0 ? entrancePrefab : floorPrefab;
		if( prefab == null ) {
			return;
		}
		GameObject obj = Instantiate( prefab ) as GameObject;
		obj.transform.parent = transform;
		FloorController ctrl = obj.GetComponent<FloorController>();
		ctrl.Floor = data.Floor;
		controllers[ data.Floor ] = ctrl;
		PlaceFloor( ctrl, data.FloorSeq );
	}

	void PlaceFloor( FloorController ctrl, int seq )
	{
		ctrl.gameObject.name = "Floor" + seq;
		ctrl.transform.localPosition = new Vector3( 0.0f, CalcFloorPosition( seq ), 0.0f );
	}

	// the new floor's lot and the owner's room above the floors
	void PlaceOwnerRoom()
	{
		if( newFloor != null ) {
			newFloor.transform.localPosition = new Vector3( 0.0f, CalcFloorPosition( FloorCount ), 0.0f );
		}
		if( ownerRoom != null ) {
			ownerRoom.transform.localPosition = new Vector3( 0.0f, CalcFloorPosition( FloorCount + 1 ), 0.0f );
		}
	}

	// tells every floor the tower's rank when it changes
	void UpdateRank()
	{
		int newRank = GenerateFloorLibrary.GetTowerRank( FloorCount );
		if( newRank == rank ) {
			return;
		}
		rank = newRank;
		foreach( FloorController ctrl in controllers.Values ) {
			if( ctrl != null ) {
				ctrl.UpdateRank( rank );
			}
		}
	}

	//----------------------------------------------------------
	// floors by number
	//----------------------------------------------------------

	public static FloorData GetFloorData( int floor )
	{
		int seq = floor - FloorOffset;
		if( seq >= 0 && seq < floorList.Count ) {
			return floorList[ seq ];
		}
		if( floor == OwnerRoomFloor ) {
			return ownerRoomData;
		}
		return null;
	}

	public static FloorData GetDispFloorData( int dispFloor )
	{
		return GetFloorData( dispFloor - 1 + FloorOffset );
	}

	public static FloorController GetFloorController( int floor )
	{
		FloorController ctrl;
		if( controllers.TryGetValue( floor, out ctrl ) ) {
			return ctrl;
		}
		return null;
	}

	public static Transform GetFloorTransform( int floor )
	{
		FloorController ctrl = GetFloorController( floor );
		return ctrl != null ? ctrl.transform : null;
	}

	public static float CalcFloorPosition( int floor )
	{
		return floor * FloorHeight;
	}

	// the top of the tower: the owner's room
	public static float MaxFloorPosition()
	{
		return CalcFloorPosition( FloorCount + 1 );
	}

	// floors of an industry (0 residential, 1-4 shops)
	public static int CountIndustry( int industryType )
	{
		int count = 0;
		foreach( FloorData data in floorList ) {
			if( ( data.IsResidential() || data.IsCommercial() ) && data.IndustryType == industryType ) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// A resident moves into the flat: it takes the first free bed and its object goes under the
	/// floor. Returns the bed (its order in the floor).
	/// </summary>
	public static int BelongFloor( int targetFloor, string key, GameObject obj )
	{
		int order = 0;
		ResidentialFloorData rfd = GetFloorData( targetFloor ) as ResidentialFloorData;
		if( rfd != null ) {
			order = Mathf.Max( 0, rfd.AddStay( key ) );
			SaveFloor( rfd );
		}
		Transform parent = GetFloorTransform( targetFloor );
		if( obj != null && parent != null ) {
			obj.transform.parent = parent;
		}
		return order;
	}

	// the shop floor where the avatar works, or 0
	public static int GetWorkFloor( string avatarId )
	{
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			if( cfd != null && Array.IndexOf( cfd.WorkList, avatarId ) >= 0 ) {
				return cfd.Floor;
			}
		}
		return 0;
	}

	// puts a clerk (or nobody: empty id) on a slot of a shop floor; a clerk works on one slot only
	public static void SetClerk( int floor, int index, string avatarId )
	{
		if( !string.IsNullOrEmpty( avatarId ) ) {
			foreach( FloorData data in floorList ) {
				CommercialFloorData other = data as CommercialFloorData;
				if( other != null ) {
					int i = Array.IndexOf( other.WorkList, avatarId );
					if( i >= 0 ) {
						other.WorkList[ i ] = string.Empty;
						SaveFloor( other );
					}
				}
			}
		}
		CommercialFloorData cfd = GetFloorData( floor ) as CommercialFloorData;
		if( cfd != null ) {
			cfd.WorkList[ index ] = avatarId ?? string.Empty;
			SaveFloor( cfd );
		}
	}

	//----------------------------------------------------------
	// shops
	//----------------------------------------------------------

	/// <summary>
	/// Discount in percent on deliveries: the clerks' skill in the floor's industry, at most 50.
	/// </summary>
	public static int CalcTotalDiscountRate( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor ) as CommercialFloorData;
		if( cfd == null ) {
			return 0;
		}
		int rate = 0;
		foreach( string id in cfd.WorkList ) {
			AvatarData a = string.IsNullOrEmpty( id ) ? null : AvatarManager.GetAvatarData( id );
			if( a == null ) {
				continue;
			}
			switch( cfd.IndustryType ) {
				case ( int )FloorData.EIndustryType.eFood: rate += a.Food; break;
				case ( int )FloorData.EIndustryType.eEntertainment: rate += a.Entertainment; break;
				case ( int )FloorData.EIndustryType.eService: rate += a.Service; break;
				case ( int )FloorData.EIndustryType.eRetail: rate += a.Retail; break;
			}
		}
		return Mathf.Min( 50, rate );
	}

	// stock multiplier of a delivery: +25 % for each clerk at top tension
	public static float CalcStockRate( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor ) as CommercialFloorData;
		float rate = 1.0f;
		if( cfd != null ) {
			foreach( string id in cfd.WorkList ) {
				AvatarData a = string.IsNullOrEmpty( id ) ? null : AvatarManager.GetAvatarData( id );
				if( a != null && a.Tension == ( int )AvatarData.ETension.eHighMax ) {
					rate += 0.25f;
				}
			}
		}
		return rate;
	}

	// the shop's crazy menu (its fourth item) is open once a rival battle won it
	public static bool IsOpenCrazyMenu( CommercialFloorData cfd )
	{
		if( cfd == null ) {
			return false;
		}
		int index = 0;
		RivalTowerData rival = RivalTowerLibrary.GetDataForCrazyMenuName( ShopLibrary.GetData( cfd.FloorId ).GetGoodsImageName( 3 ), ref index );
		if( rival == null ) {
			return false;
		}
		BattleScoreData score = CrazyTowerDatabaseHelper.Instance.SelectBattleInfo( rival.TowerId );
		return score != null && score.getCrazyMenu( index ) != 0;
	}

	// seconds between two sales: the delivery time spread over the level's stock
	public static float SellInterval( CommercialFloorData cfd, int index )
	{
		ShopData sd = ShopLibrary.GetData( cfd.FloorId );
		int stock = Mathf.Max( 1, sd.GetStock( index, cfd.Level ) );
		return Mathf.Max( 1.0f, sd.GetTime( index, cfd.Level ) * 60.0f / stock );
	}

	// finishes due deliveries and sells what is due
	void Tick( CommercialFloorData cfd )
	{
		DateTime now = Now;
		bool changed = false;
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			if( cfd.IsDelivering( i ) && now >= cfd.EndTime[ i ] ) {
				cfd.ItemStatus[ i ] = ( int )FloorData.EItemStatus.eFinishDelivering;
				changed = true;
			}
			else if( cfd.IsOnSale( i ) ) {
				int sold = 0;
				float interval = SellInterval( cfd, i );
				while( cfd.Sales[ i ] > 0 && now >= cfd.EndTime[ i ] ) {
					cfd.Sales[ i ]--;
					sold++;
					cfd.EndTime[ i ] = cfd.EndTime[ i ].AddSeconds( interval );
				}
				if( sold > 0 ) {
					Sell( cfd, i, sold );
					changed = true;
				}
			}
		}
		if( changed ) {
			SaveFloor( cfd );
		}
	}

	// coins for sold items; the slot is free again when its stock is gone
	static void Sell( CommercialFloorData cfd, int index, int sold )
	{
		ShopData sd = ShopLibrary.GetData( cfd.FloorId );
		int coin = sd.GetSellPrice( index, cfd.Level ) * sold;
		ApplicationDataManager.AppData.AddCoin( coin, true, true );
		Debug.Log( string.Format( "Sold {0} x{1}: +{2} coins", sd.GetItemName( index ), sold, coin ) );
		cfd.AddSold( sold, sd.threshold );
		if( cfd.Sales[ index ] <= 0 ) {
			cfd.Sales[ index ] = 0;
			cfd.ItemStatus[ index ] = ( int )FloorData.EItemStatus.eSetClerk;
		}
	}

	/// <summary>
	/// Quick delivery (the delivery ends now) or quick sale (the rest is sold now) for jewels.
	/// False when jewels are short or there is nothing to hurry.
	/// </summary>
	public bool QuickItem( int floor, int index )
	{
		CommercialFloorData cfd = GetFloorData( floor ) as CommercialFloorData;
		FloorController ctrl = GetFloorController( floor );
		ApplicationData appData = ApplicationDataManager.AppData;
		if( cfd == null || ctrl == null ) {
			return false;
		}
		int jewel;
		if( cfd.IsDelivering( index ) ) {
			jewel = ctrl.CalcQuickDeliveryJewel();
		}
		else if( cfd.IsOnSale( index ) ) {
			jewel = cfd.CalcQuickSaleJewel( index );
		}
		else {
			return false;
		}
		if( !appData.IsSubJewel( jewel ) ) {
			return false;
		}
		appData.AddJewel( -jewel, UsageQuick, true );
		if( cfd.IsDelivering( index ) ) {
			cfd.ItemStatus[ index ] = ( int )FloorData.EItemStatus.eFinishDelivering;
		}
		else {
			int sold = cfd.Sales[ index ];
			cfd.Sales[ index ] = 0;
			Sell( cfd, index, sold );
		}
		SaveFloor( cfd );
		return true;
	}

	//----------------------------------------------------------
	// building
	//----------------------------------------------------------

	// the first shop kind of the industry that no other floor uses, or null at the maximum
	static string NextShopId( int industryType, FloorData except )
	{
		List<string> keys = new List<string>();
		foreach( ShopData sd in ShopLibrary.dataList.Values ) {
			if( sd.IndustryType == industryType ) {
				keys.Add( sd.id );
			}
		}
		keys.Sort( string.CompareOrdinal );
		foreach( string key in keys ) {
			bool used = false;
			foreach( FloorData data in floorList ) {
				if( data != except && data.FloorId == key ) {
					used = true;
					break;
				}
			}
			if( !used ) {
				return key;
			}
		}
		return null;
	}

	static FloorData NewFloorData( string shopId, int industryType, int seq, int oid )
	{
		FloorData data;
		if( industryType == ( int )FloorData.EIndustryType.eResidential ) {
			data = new ResidentialFloorData();
		}
		else {
			data = new CommercialFloorData();
			data.IndustryType = industryType;
		}
		data.FloorId = shopId;
		data.FloorSeq = seq;
		data.OID = oid;
		return data;
	}

	/// <summary>
	/// Builds a new top floor of the industry and pays the floor bonus. False when the industry
	/// has no shop kind left.
	/// </summary>
	public bool BuildFloor( int industryType )
	{
		string shopId = NextShopId( industryType, null );
		if( shopId == null ) {
			return false;
		}
		FloorData data = NewFloorData( shopId, industryType, FloorCount, 0 );
		floorList.Add( data );
		SaveFloor( data );
		CreateFloorObject( data );
		PlaceOwnerRoom();
		ApplicationDataManager.AppData.AddJewel( GenerateFloorLibrary.GetBonusJewel( FloorCount ), UsageFloorBonus, true );
		BriterenSoundManager.playSe( seBuild, 1.0f, 1.0f );
		UpdateRank();
		return true;
	}

	/// <summary>
	/// Rebuilds a floor as another industry; its clerks and residents leave it. False when the
	/// industry has no shop kind left.
	/// </summary>
	public bool ReBuildFloor( int floor, int industryType )
	{
		FloorData old = GetFloorData( floor );
		if( old == null || old.FloorSeq <= 0 ) {
			return false;
		}
		string shopId = NextShopId( industryType, old );
		if( shopId == null ) {
			return false;
		}
		ReleaseFloor( old );
		FloorData data = NewFloorData( shopId, industryType, old.FloorSeq, old.OID );
		floorList[ old.FloorSeq ] = data;
		SaveFloor( data );
		RefreshFloor( floor );
		BriterenSoundManager.playSe( seBuild, 1.0f, 1.0f );
		return true;
	}

	// the floor becomes an empty lot
	public void ClearFloor( int floor )
	{
		FloorData old = GetFloorData( floor );
		if( old == null || old.FloorSeq <= 0 ) {
			return;
		}
		ReleaseFloor( old );
		FloorData data = new FloorData();
		data.FloorSeq = old.FloorSeq;
		data.OID = old.OID;
		floorList[ old.FloorSeq ] = data;
		SaveFloor( data );
		RefreshFloor( floor );
	}

	// the floor's residents leave the tower and its clerks go home
	static void ReleaseFloor( FloorData data )
	{
		ResidentialFloorData rfd = data as ResidentialFloorData;
		if( rfd != null ) {
			foreach( string id in rfd.stayList ) {
				if( !string.IsNullOrEmpty( id ) ) {
					AvatarManager.RemoveAvatar( id );
				}
			}
		}
		CommercialFloorData cfd = data as CommercialFloorData;
		if( cfd != null ) {
			foreach( string id in cfd.WorkList ) {
				AvatarData a = string.IsNullOrEmpty( id ) ? null : AvatarManager.GetAvatarData( id );
				if( a == null ) {
					continue;
				}
				a.DrawingFloor = a.InvolvedFloor;
				if( AvatarManager.GetAvatar( id ) != null ) {
					AvatarManager.ChangeFloor( id, a.LocalOrderInFloor, GetFloorTransform( a.InvolvedFloor ) );
				}
				CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo( a );
			}
		}
	}

	static void RefreshFloor( int floor )
	{
		FloorController ctrl = GetFloorController( floor );
		if( ctrl != null ) {
			ctrl.Refresh();
		}
	}

	//----------------------------------------------------------
	// moving a floor
	//----------------------------------------------------------

	// the next tap on a floor picks the place of this one
	public void BeginMoveFloor( int dispFloor )
	{
		moveFrom = dispFloor - 1;
	}

	/// <summary>
	/// Swaps the floor being moved with the tapped floor for MoveFloorJewel jewels; residents and
	/// clerks move with their floor. A tap on the same floor or on the lot for a new floor cancels;
	/// the entrance and the owner's room take their taps themselves, so the move waits for the next
	/// floor.
	/// </summary>
	public void MoveFloor( int targetFloor )
	{
		int from = moveFrom;
		int to = targetFloor - FloorOffset;
		moveFrom = -1;
		UIController.Instance.SetMarquee( string.Empty );
		if( from <= 0 || from >= FloorCount || to <= 0 || to >= FloorCount || to == from ) {
			return;
		}
		ApplicationData appData = ApplicationDataManager.AppData;
		if( !appData.IsSubJewel( MoveFloorJewel ) ) {
			return;
		}
		appData.AddJewel( -MoveFloorJewel, UsageMoveFloor, true );

		FloorData a = floorList[ from ];
		FloorData b = floorList[ to ];
		int floorA = a.Floor, floorB = b.Floor;
		int oid = a.OID;
		a.OID = b.OID;
		b.OID = oid;
		a.FloorSeq = to;
		b.FloorSeq = from;
		floorList[ to ] = a;
		floorList[ from ] = b;

		FloorController ctrlA = GetFloorController( floorA );
		FloorController ctrlB = GetFloorController( floorB );
		ctrlA.Floor = floorB;
		ctrlB.Floor = floorA;
		controllers[ floorB ] = ctrlA;
		controllers[ floorA ] = ctrlB;
		PlaceFloor( ctrlA, to );
		PlaceFloor( ctrlB, from );
		ctrlA.Refresh();
		ctrlB.Refresh();

		foreach( AvatarData avatar in AvatarManager.AvatarDataList.Values ) {
			if( avatar == null ) {
				continue;
			}
			avatar.DrawingFloor = SwapFloor( avatar.DrawingFloor, floorA, floorB );
			int involved = SwapFloor( avatar.InvolvedFloor, floorA, floorB );
			if( involved != avatar.InvolvedFloor || avatar.WorkFloor == floorA || avatar.WorkFloor == floorB ) {
				avatar.InvolvedFloor = involved;
				CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo( avatar );
			}
		}
		SaveFloor( a );
		SaveFloor( b );
		CrazyTowerDatabaseHelper.Instance.SwapEventFloor( from, to );
	}

	static int SwapFloor( int floor, int floorA, int floorB )
	{
		if( floor == floorA ) return floorB;
		if( floor == floorB ) return floorA;
		return floor;
	}

	//----------------------------------------------------------
	// art
	//----------------------------------------------------------

	public tk2dSpriteCollectionData GetFloorSpriteCollection( string collectionName )
	{
		tk2dSpriteCollectionData data;
		if( !collections.TryGetValue( collectionName, out data ) ) {
			data = new tk2dSpriteCollectionData( collectionName );
			collections[ collectionName ] = data;
		}
		return data;
	}

	//----------------------------------------------------------
	// residents and visitors
	//----------------------------------------------------------

	/// <summary>
	/// An avatar arrives on a floor (sequence number). One that gets off steps out where it stands
	/// and walks away; one that stays aboard, or one not brought by the elevator, makes a new
	/// resident when the floor is a flat with a free bed. The one not from the elevator goes back.
	/// </summary>
	public void LiveFloor( GameObject avatar, int floor, Vector3 pos, bool isElevator, bool getDown )
	{
		if( getDown ) {
			avatar.transform.parent = GetFloorTransform( floor + FloorOffset );
			avatar.transform.position = pos;
			avatar.GetComponent<AvatarController>().WalkOff();
			return;
		}
		ResidentialFloorData rfd = GetFloorData( floor + FloorOffset ) as ResidentialFloorData;
		if( rfd != null && rfd.IsStay() ) {
			AvatarManager.Instance.AddAvatar( floor + FloorOffset );
		}
		if( !isElevator ) {
			ObjectPoolManager.DestroyPooled( avatar, true );
		}
	}

	// free beds of a flat (sequence number)
	public int GetBlankBed( int floor )
	{
		ResidentialFloorData rfd = GetFloorData( floor + FloorOffset ) as ResidentialFloorData;
		if( rfd == null ) {
			return 0;
		}
		return ResidentialFloorData.StayMax - rfd.StayCount;
	}

	// the avatars of the floor an event can borrow
	public int GetUseEventNum( int floor )
	{
		FloorData data = GetFloorData( floor );
		string[] ids = null;
		if( data is ResidentialFloorData ) ids = ( ( ResidentialFloorData )data ).stayList;
		else if( data is CommercialFloorData ) ids = ( ( CommercialFloorData )data ).WorkList;
		int count = 0;
		if( ids != null ) {
			foreach( string id in ids ) {
				if( !string.IsNullOrEmpty( id ) && AvatarManager.GetAvatar( id ) != null ) {
					count++;
				}
			}
		}
		return count;
	}

	// an avatar that lives or works on the floor, or null
	public GameObject GetBelongAvatar( int floor )
	{
		FloorData data = GetFloorData( floor );
		string[] ids = null;
		if( data is ResidentialFloorData ) ids = ( ( ResidentialFloorData )data ).stayList;
		else if( data is CommercialFloorData ) ids = ( ( CommercialFloorData )data ).WorkList;
		if( ids != null ) {
			foreach( string id in ids ) {
				GameObject obj = string.IsNullOrEmpty( id ) ? null : AvatarManager.GetAvatar( id );
				if( obj != null ) {
					return obj;
				}
			}
		}
		return null;
	}

	// the delivery with the most time left (Ticks), or -1
	static int MaxDelivering( CommercialFloorData cfd, out long ticks )
	{
		int index = -1;
		ticks = -1;
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			long left = ( cfd.EndTime[ i ] - Now ).Ticks;
			if( cfd.IsDelivering( i ) && left > ticks ) {
				index = i;
				ticks = left;
			}
		}
		return index;
	}

	// the item on sale with the most stock, or -1
	static int MaxStock( CommercialFloorData cfd )
	{
		int index = -1;
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			if( cfd.IsOnSale( i ) && cfd.Sales[ i ] > 0 && ( index < 0 || cfd.Sales[ i ] > cfd.Sales[ index ] ) ) {
				index = i;
			}
		}
		return index;
	}

	// wholesaler: the delivery of the floor (sequence) with the most time left arrives now; its item
	public static int QuickMaxDelivering( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor + FloorOffset ) as CommercialFloorData;
		long ticks;
		int index = cfd != null ? MaxDelivering( cfd, out ticks ) : -1;
		if( index < 0 ) {
			return 0;
		}
		cfd.ItemStatus[ index ] = ( int )FloorData.EItemStatus.eFinishDelivering;
		SaveFloor( cfd );
		return index;
	}

	// celebrity: the item with the most stock on the floor sells out now; its item
	public static int QuickSellItem( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor + FloorOffset ) as CommercialFloorData;
		int index = cfd != null ? MaxStock( cfd ) : -1;
		if( index < 0 ) {
			return 0;
		}
		int sold = cfd.Sales[ index ];
		cfd.Sales[ index ] = 0;
		Sell( cfd, index, sold );
		SaveFloor( cfd );
		return index;
	}

	// workers: the deliveries of the floor take half the time left
	public static void ShorteningBuild( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor + FloorOffset ) as CommercialFloorData;
		if( cfd == null ) {
			return;
		}
		DateTime now = Now;
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			if( cfd.IsDelivering( i ) && cfd.EndTime[ i ] > now ) {
				cfd.EndTime[ i ] = now.AddTicks( ( cfd.EndTime[ i ] - now ).Ticks / 2 );
			}
		}
		SaveFloor( cfd );
	}

	// reviewer: everything on sale on the floor sells out now
	public static void QuickSelling( int floor )
	{
		CommercialFloorData cfd = GetFloorData( floor + FloorOffset ) as CommercialFloorData;
		if( cfd == null ) {
			return;
		}
		for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
			if( cfd.IsOnSale( i ) && cfd.Sales[ i ] > 0 ) {
				int sold = cfd.Sales[ i ];
				cfd.Sales[ i ] = 0;
				Sell( cfd, i, sold );
			}
		}
		SaveFloor( cfd );
	}

	/// <summary>
	/// The searches give the sequence number of the floor a VIP visits, or 0 (the entrance) when
	/// no floor fits.
	/// </summary>
	public static int SearchMaxDeliveringTimeFloor()
	{
		int found = 0;
		long best = -1;
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			long ticks;
			if( cfd != null && MaxDelivering( cfd, out ticks ) >= 0 && ticks > best ) {
				found = data.FloorSeq;
				best = ticks;
			}
		}
		return found;
	}

	public static int SearchMaxStockFloor()
	{
		int found = 0;
		int best = 0;
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			int index = cfd != null ? MaxStock( cfd ) : -1;
			if( index >= 0 && cfd.Sales[ index ] > best ) {
				found = data.FloorSeq;
				best = cfd.Sales[ index ];
			}
		}
		return found;
	}

	// the flat with the fewest residents that has a free bed
	public static int SearchLeastStayFloor()
	{
		int found = 0;
		int best = ResidentialFloorData.StayMax;
		foreach( FloorData data in floorList ) {
			ResidentialFloorData rfd = data as ResidentialFloorData;
			if( rfd != null && rfd.StayCount < best ) {
				found = data.FloorSeq;
				best = rfd.StayCount;
			}
		}
		return found;
	}

	// the floor whose delivery ends soonest
	public static int SearchLeastBuildingTimeFloor()
	{
		int found = 0;
		long best = long.MaxValue;
		DateTime now = Now;
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			if( cfd == null ) {
				continue;
			}
			for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
				long left = ( cfd.EndTime[ i ] - now ).Ticks;
				if( cfd.IsDelivering( i ) && left < best ) {
					found = data.FloorSeq;
					best = left;
				}
			}
		}
		return found;
	}

	public static int SearchMaxTotalStockFloor()
	{
		int found = 0;
		int best = 0;
		foreach( FloorData data in floorList ) {
			CommercialFloorData cfd = data as CommercialFloorData;
			if( cfd == null ) {
				continue;
			}
			int total = 0;
			for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
				if( cfd.IsOnSale( i ) ) {
					total += cfd.Sales[ i ];
				}
			}
			if( total > best ) {
				found = data.FloorSeq;
				best = total;
			}
		}
		return found;
	}

	// the floor whose shop sells the crazy menu item, or -1 (no floor: a list opened with no
	// floor, Floor 0, selects none of the unplaced items)
	public static int SearchCrazyMenu( string crazyMenuId )
	{
		foreach( FloorData data in floorList ) {
			if( data.IsCommercial() && ShopLibrary.GetData( data.FloorId ).GetGoodsImageName( 3 ) == crazyMenuId ) {
				return data.Floor;
			}
		}
		return -1;
	}

	//----------------------------------------------------------
	// saving
	//----------------------------------------------------------

	public static void SaveFloor( FloorData data )
	{
		FloorEntity entity = ToEntity( data );
		CrazyTowerDatabaseHelper.Instance.UpdateFloor( entity );
		data.OID = entity.OID;
	}

	// the records of every floor (with the entrance), as saved
	public static List<FloorEntity> CollectSavableFloorList( bool withEntrance )
	{
		List<FloorEntity> list = new List<FloorEntity>();
		foreach( FloorData data in floorList ) {
			if( withEntrance || data.FloorSeq > 0 ) {
				list.Add( ToEntity( data ) );
			}
		}
		return list;
	}

	public static FloorEntity ToEntity( FloorData data )
	{
		FloorEntity e = new FloorEntity();
		e.OID = data.OID;
		e.floor_id = data.FloorId;
		e.floor_seq = data.FloorSeq;
		e.floor_type = data.FloorType;
		e.industry_type = data.IndustryType;
		e.floor_level = data.Level;
		e.event_id = data.EventId;
		e.build_endtime = DateTime.MinValue;
		// when it was saved, by the game clock
		e.extra_time1 = Now;
		e.extra_time2 = DateTime.MinValue;
		e.extra1s = string.Empty;
		e.extra2s = string.Empty;
		CommercialFloorData cfd = data as CommercialFloorData;
		if( cfd != null ) {
			e.has_cm = IsOpenCrazyMenu( cfd ) ? 1 : 0;
			e.extra1i = cfd.SoldCount;
			e.extra1s = string.Join( ",", cfd.WorkList );
			e.item1_status = cfd.ItemStatus[ 0 ]; e.item1_count = cfd.Sales[ 0 ]; e.item1_endtime = cfd.EndTime[ 0 ];
			e.item2_status = cfd.ItemStatus[ 1 ]; e.item2_count = cfd.Sales[ 1 ]; e.item2_endtime = cfd.EndTime[ 1 ];
			e.item3_status = cfd.ItemStatus[ 2 ]; e.item3_count = cfd.Sales[ 2 ]; e.item3_endtime = cfd.EndTime[ 2 ];
			e.item4_status = cfd.ItemStatus[ 3 ]; e.item4_count = cfd.Sales[ 3 ]; e.item4_endtime = cfd.EndTime[ 3 ];
		}
		ResidentialFloorData rfd = data as ResidentialFloorData;
		if( rfd != null ) {
			e.extra2s = string.Join( ",", rfd.stayList );
		}
		return e;
	}

	public static FloorData FromEntity( FloorEntity e )
	{
		FloorData data;
		if( e.floor_type == ( int )FloorData.EFloorType.eCommercial || e.floor_type == ( int )FloorData.EFloorType.eResidential ) {
			data = NewFloorData( e.floor_id, e.industry_type, e.floor_seq, e.OID );
		}
		else {
			data = new FloorData();
			data.FloorType = e.floor_type;
			data.FloorId = e.floor_id ?? string.Empty;
			data.FloorSeq = e.floor_seq;
			data.OID = e.OID;
		}
		data.Level = Mathf.Max( 1, e.floor_level );
		data.EventId = e.event_id ?? string.Empty;
		CommercialFloorData cfd = data as CommercialFloorData;
		if( cfd != null ) {
			cfd.SoldCount = e.extra1i;
			SplitInto( e.extra1s, cfd.WorkList );
			cfd.ItemStatus[ 0 ] = e.item1_status; cfd.Sales[ 0 ] = e.item1_count; cfd.EndTime[ 0 ] = e.item1_endtime;
			cfd.ItemStatus[ 1 ] = e.item2_status; cfd.Sales[ 1 ] = e.item2_count; cfd.EndTime[ 1 ] = e.item2_endtime;
			cfd.ItemStatus[ 2 ] = e.item3_status; cfd.Sales[ 2 ] = e.item3_count; cfd.EndTime[ 2 ] = e.item3_endtime;
			cfd.ItemStatus[ 3 ] = e.item4_status; cfd.Sales[ 3 ] = e.item4_count; cfd.EndTime[ 3 ] = e.item4_endtime;
		}
		ResidentialFloorData rfd = data as ResidentialFloorData;
		if( rfd != null ) {
			SplitInto( e.extra2s, rfd.stayList );
		}
		return data;
	}

	static void SplitInto( string joined, string[] list )
	{
		string[] parts = string.IsNullOrEmpty( joined ) ? new string[ 0 ] : joined.Split( ',' );
		for( int i = 0; i < list.Length; i++ ) {
			list[ i ] = i < parts.Length ? parts[ i ] : string.Empty;
		}
	}
}
