using UnityEngine;
using System;

/// <summary>
/// The view and the actions of one floor: its sprite, its name, its tap button, and the shop's
/// deliveries and sales. The floor is reached by its number (10 + sequence).
/// </summary>
public class FloorController : MonoBehaviour
{
	public SpriteText floorName;
	public tk2dSprite floorSprite;
	public tk2dSprite elvSpaceSprite;

	public int Floor;

	protected float width = 1.0f;
	protected float height = 1.0f;
	protected Transform myTransform;

	private bool isSetEvent = false;

	protected ApplicationData myAppData
	{
		get { return ApplicationDataManager.AppData; }
	}

	public FloorData Data
	{
		get { return FloorManager.GetFloorData( Floor ); }
	}

	// 1-based display number
	public int DispFloor
	{
		get { return Floor - FloorManager.FloorOffset + 1; }
	}

	public bool IsOpenCrazyMenu
	{
		get { return FloorManager.IsOpenCrazyMenu( Data as CommercialFloorData ); }
	}

	protected virtual void Awake()
	{
		myTransform = transform;
	}

	void Start()
	{
		// the entrance sets itself up in its own Start
		if( !( this is EntranceController ) ) {
			Refresh();
		}
	}

	// redraws the floor from its data
	public void Refresh()
	{
		FloorData data = Data;
		InitSprite( data == null || data.IsEmpty() );
		GetSpriteSize();
		InitButton( width, height );
		if( floorName != null && data != null ) {
			floorName.Text = data.IsEmpty() ? string.Empty : ShopLibrary.GetData( data.FloorId ).GetName();
		}
	}

	// shows the floor's own sprite, or the empty lot
	public void InitSprite( bool isBlank )
	{
		if( floorSprite == null ) {
			return;
		}
		FloorData data = Data;
		string spriteName = "blank";
		if( !isBlank && data != null && !string.IsNullOrEmpty( data.FloorId ) ) {
			spriteName = data.FloorId;
			ShopData sd = ShopLibrary.GetData( data.FloorId );
			if( FloorManager.Instance != null && !string.IsNullOrEmpty( sd.spriteCollectionName ) ) {
				tk2dSpriteCollectionData scd = FloorManager.Instance.GetFloorSpriteCollection( sd.spriteCollectionName );
				floorSprite.SwitchCollectionAndSprite( scd, floorSprite.GetSpriteIdByName( spriteName ) );
				return;
			}
		}
		floorSprite.spriteId = floorSprite.GetSpriteIdByName( spriteName );
	}

	public void GetSpriteSize()
	{
		if( floorSprite != null ) {
			floorSprite.GetMeshSize( ref width, ref height );
		}
	}

	// sizes the tap button and joins it to this floor (once)
	public void InitButton( float w, float h )
	{
		UIButton button = GetComponent<UIButton>();
		if( button != null ) {
			button.Setup( w, h );
		}
		TapFloor tap = GetComponent<TapFloor>();
		if( tap != null ) {
			tap.SetFloorController( this );
			tap.SetIndex( Floor );
			if( !isSetEvent ) {
				tap.SetEvent();
				isSetEvent = true;
			}
		}
	}

	/// <summary>
	/// A shop opens StoreMenuPanel, a flat ApartmentMenuPanel, an empty floor the build menu (to
	/// rebuild it), the lot on the top the build menu for a new floor. While a floor is being
	/// moved, the tap picks the place instead.
	/// </summary>
	public virtual void TapFloorButton( int floor )
	{
		if( FloorManager.Instance != null && FloorManager.Instance.IsMoving ) {
			FloorManager.Instance.MoveFloor( floor );
			return;
		}
		if( floor == 0 ) {
			// the lot for a new floor
			GetComponent<TapFloor>().BuildFloor();
			return;
		}
		FloorData data = FloorManager.GetFloorData( floor );
		if( data == null ) {
			return;
		}
		if( data.IsEvent() ) {
			TapEventComplete( data );
		}
		else if( data.IsCommercial() ) {
			UIController.Instance.CallMenu( "StoreMenuPanel", floor, true, false, true );
		}
		else if( data.IsResidential() ) {
			UIController.Instance.CallMenu( "ApartmentMenuPanel", floor, true, false, true );
		}
		else if( data.IsEmpty() ) {
			UIController.Instance.CallMenu( "BuildMenuPanel", floor, true, false, true );
		}
	}

	// plain floors look the same at every rank
	public virtual void UpdateRank( int rank )
	{
	}

	// completes this floor's event: its jewels, then its avatars go back
	public void TapEventComplete( FloorData data )
	{
		EventParameter param = GetComponent<EventParameter>();
		if( param != null ) {
			param.Complete();
			param.Reset();
		}
		data.EventId = string.Empty;
		FloorManager.SaveFloor( data );
		CrazyTowerDatabaseHelper.Instance.DeleteEventData( data.FloorSeq );
	}

	/// <summary>
	/// Starts an event this floor can hold (tried from a random one on), saves it and returns its
	/// id; 0 when none fits.
	/// </summary>
	public int GeneratingEvent()
	{
		FloorData data = Data;
		if( data == null || data.IsEmpty() || data.IsEvent() ) {
			return 0;
		}
		System.Collections.Generic.List<int> ids = EventData.GetIdList();
		int start = UnityEngine.Random.Range( 0, ids.Count );
		for( int i = 0; i < ids.Count; i++ ) {
			EventData eventData = new EventData( ids[ ( start + i ) % ids.Count ], data.FloorSeq );
			if( SetupEvent( data, eventData ) ) {
				CrazyTowerDatabaseHelper.Instance.InsertEventData( eventData, data.FloorId );
				return eventData.ID;
			}
		}
		return 0;
	}

	// runs a saved event again; its id, or 0 when the floor cannot hold it
	public int PlayEvent( int eventId )
	{
		FloorData data = Data;
		if( data == null ) {
			return 0;
		}
		return SetupEvent( data, new EventData( eventId, data.FloorSeq ) ) ? eventId : 0;
	}

	bool SetupEvent( FloorData data, EventData eventData )
	{
		EventParameter param = GetComponent<EventParameter>();
		if( param == null ) {
			param = gameObject.AddComponent<EventParameter>();
		}
		if( !param.Setup( Floor, eventData, myTransform ) ) {
			return false;
		}
		data.EventId = eventData.ID.ToString();
		FloorManager.SaveFloor( data );
		return true;
	}

	// the floor becomes an empty lot
	public void DeleteShop()
	{
		FloorManager.Instance.ClearFloor( Floor );
	}

	/// <summary>
	/// Pays the delivery and starts it. Returns 0, or -1 when coins are short.
	/// </summary>
	public int StartDeliverItem( int floor, int index, string avatarId )
	{
		CommercialFloorData cfd = FloorManager.GetFloorData( floor ) as CommercialFloorData;
		if( cfd == null ) {
			return 1;
		}
		ShopData sd = ShopLibrary.GetData( cfd.FloorId );
		float rate = FloorManager.CalcTotalDiscountRate( floor ) / 100.0f;
		int price = sd.GetPrice( index, cfd.Level, rate );
		if( myAppData.Coin < price ) {
			return -1;
		}
		myAppData.AddCoin( -price, false, true );
		Debug.Log( string.Format( "Delivering {0}: -{1} coins", sd.GetItemName( index ), price ) );
		cfd.ItemStatus[ index ] = ( int )FloorData.EItemStatus.eDelivering;
		cfd.Sales[ index ] = GetItemStock( index, cfd.Level );
		cfd.EndTime[ index ] = FloorManager.Now.AddMinutes( sd.GetTime( index, cfd.Level ) );
		FloorManager.SaveFloor( cfd );
		return 0;
	}

	public void StartSellItem( int floor, int index )
	{
		CommercialFloorData cfd = FloorManager.GetFloorData( floor ) as CommercialFloorData;
		if( cfd == null || !cfd.IsFinishDelivering( index ) ) {
			return;
		}
		cfd.ItemStatus[ index ] = ( int )FloorData.EItemStatus.eOnSale;
		cfd.EndTime[ index ] = FloorManager.Now.AddSeconds( FloorManager.SellInterval( cfd, index ) );
		FloorManager.SaveFloor( cfd );
	}

	// items one delivery brings
	public string GetItemStockText( int index, int level )
	{
		return "x" + GetItemStock( index, level );
	}

	public string GetItemStockRateText()
	{
		return string.Format( "x{0:0.00}", FloorManager.CalcStockRate( Floor ) );
	}

	public int GetItemStock( int index, int level )
	{
		FloorData data = Data;
		if( data == null ) {
			return 0;
		}
		int stock = ShopLibrary.GetData( data.FloorId ).GetStock( index, level );
		return Mathf.Max( 1, ( int )( stock * FloorManager.CalcStockRate( Floor ) ) );
	}

	// one jewel for every started 10 minutes of delivery left
	public int CalcQuickDeliveryJewel()
	{
		TimeSpan span = GetDeliveryRemainSpan();
		return Mathf.Max( 1, ( int )Math.Ceiling( span.TotalMinutes / 10.0 ) );
	}

	// time left on the delivery of this floor (one slot delivers at a time)
	public TimeSpan GetDeliveryRemainSpan()
	{
		CommercialFloorData cfd = Data as CommercialFloorData;
		if( cfd != null ) {
			for( int i = 0; i < CommercialFloorData.ItemMax; i++ ) {
				if( cfd.IsDelivering( i ) ) {
					TimeSpan span = cfd.EndTime[ i ] - FloorManager.Now;
					return span.Ticks > 0 ? span : TimeSpan.Zero;
				}
			}
		}
		return TimeSpan.Zero;
	}
}
