using UnityEngine;
using System.Collections;

/// <summary>
/// The tower's rank and floor bonus by floor count (GenerateFloorTable: from mFloor floors on, the
/// tower has rank mRank and each new floor pays mBonusJewel jewels).
/// </summary>
public class GenerateFloorLibrary
{
	// the row with the largest mFloor not above floorCount, or null
	static Hashtable GetRow( int floorCount )
	{
		Hashtable table = BriterenDataTableManager.Instance.GetTable( "GenerateFloorTable" );
		Hashtable best = null;
		if( table == null ) {
			return null;
		}
		foreach( Hashtable row in table.Values ) {
			int floor = ( int )row[ "mFloor" ];
			if( floor <= floorCount && ( best == null || floor > ( int )best[ "mFloor" ] ) ) {
				best = row;
			}
		}
		return best;
	}

	public static int GetTowerRank( int floorCount )
	{
		Hashtable row = GetRow( floorCount );
		return row != null ? ( int )row[ "mRank" ] : 0;
	}

	public static int GetBonusJewel( int floorCount )
	{
		Hashtable row = GetRow( floorCount );
		return row != null ? ( int )row[ "mBonusJewel" ] : 0;
	}
}
