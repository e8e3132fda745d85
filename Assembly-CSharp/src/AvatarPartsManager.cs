using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The avatar parts of the parts table, in id order, and the parts the player has bought
/// (kept as purchased item records).
/// </summary>
public class AvatarPartsManager
{
	const string PartsTable = "AvatarPartsTable";
	// jewel usage code of a bought part
	public const int UsageParts = 70;

	static AvatarPartsManager instance;
	List<AvatarPartsData> partsList = new List<AvatarPartsData>();
	Dictionary<string, AvatarPartsData> partsMap = new Dictionary<string, AvatarPartsData>();

	public static AvatarPartsManager Instance
	{
		get {
			if( instance == null ) {
				instance = new AvatarPartsManager();
			}
			return instance;
		}
	}

	AvatarPartsManager()
	{
		Hashtable table = BriterenDataTableManager.Instance.GetTable( PartsTable );
		List<string> keys = new List<string>();
		foreach( string key in table.Keys ) {
			keys.Add( key );
		}
		keys.Sort( System.StringComparer.Ordinal );
		foreach( string key in keys ) {
			Hashtable row = ( Hashtable )table[ key ];
			int type = ( int )row[ "mType" ];
			AvatarPartsData data;
			switch( type ) {
				case 1:
					AvatarHeadData head = new AvatarHeadData();
					head.RGBColor = new Color32( ( byte )( int )row[ "mR" ], ( byte )( int )row[ "mG" ], ( byte )( int )row[ "mB" ], 255 );
					data = head;
					break;
				case 2:
					AvatarBodyData body = new AvatarBodyData();
					body.IsBody2SkinColor = ( int )row[ "mSkin" ];
					data = body;
					break;
				default:
					AvatarEquipmentData equip = new AvatarEquipmentData();
					equip.Slot = row[ "mSlot" ].ToString();
					data = equip;
					break;
			}
			data.Id = key;
			data.PartsType = type;
			data.Price = ( int )row[ "mPrice" ];
			data.Gender = ( int )row[ "mSex" ];
			partsList.Add( data );
			partsMap[ key ] = data;
		}
	}

	List<AvatarPartsData> OfType( int partsType )
	{
		return partsList.FindAll( p => p.PartsType == partsType );
	}

	/// <summary>
	/// A random part of the type for the gender (parts of gender 0 suit all); with isFree only
	/// the parts owned from the start (price 0).
	/// </summary>
	public AvatarPartsData RandomParts( int partsType, int gender, bool isFree )
	{
		List<AvatarPartsData> list = OfType( partsType ).FindAll( p => ( p.Gender == 0 || p.Gender == gender ) && ( !isFree || p.Price == 0 ) );
		if( list.Count == 0 ) {
			return null;
		}
		return list[ Random.Range( 0, list.Count ) ];
	}

	public int GetPartsNum( int partsType )
	{
		return OfType( partsType ).Count;
	}

	// the index-th part of the type, or null past the end
	public AvatarPartsData GetAvatarPartsData( int index, int partsType )
	{
		List<AvatarPartsData> list = OfType( partsType );
		if( index < 0 || index >= list.Count ) {
			return null;
		}
		return list[ index ];
	}

	public AvatarPartsData GetAvatarPartsData( string partsId )
	{
		AvatarPartsData data;
		partsMap.TryGetValue( partsId ?? string.Empty, out data );
		return data;
	}

	/// <summary>
	/// Pays the part's jewels and keeps it as bought. False when the jewels are short.
	/// </summary>
	public bool BuyParts( string partsId )
	{
		AvatarPartsData data = GetAvatarPartsData( partsId );
		ApplicationData appData = ApplicationDataManager.AppData;
		if( data == null || !appData.IsSubJewel( data.Price ) ) {
			return false;
		}
		appData.AddJewel( -data.Price, UsageParts, true );
		CrazyTowerDatabaseHelper.Instance.InsertPurchasedItem( partsId );
		return true;
	}

	public bool IsBuyParts( string partsId )
	{
		return CrazyTowerDatabaseHelper.Instance.IsPurchasedItem( partsId );
	}
}
