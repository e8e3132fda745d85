using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The enemies of EnemyTable by number, read on first use.
/// </summary>
public class EnemyLibrary
{
	static Dictionary<int, EnemyData> dataList;

	public static void Load()
	{
		dataList = new Dictionary<int, EnemyData>();
		Hashtable table = BriterenDataTableManager.Instance.GetTable( "EnemyTable" );
		foreach( string key in table.Keys ) {
			Hashtable row = BriterenDataTableManager.Instance.GetTableFromID( "EnemyTable", key );
			EnemyData data = new EnemyData();
			data.Id = int.Parse( key );
			data.PrefabId = ( int )row[ "mPrefab" ];
			dataList.Add( data.Id, data );
		}
	}

	// null for an unknown number
	public static EnemyData GetData( int emNo )
	{
		if( dataList == null ) {
			Load();
		}
		EnemyData data;
		dataList.TryGetValue( emNo, out data );
		return data;
	}
}
