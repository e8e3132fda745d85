using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses avatar objects: a pooled object is switched off instead of destroyed and handed out
/// again by CreatePooled. Objects not made by the pool are destroyed.
/// </summary>
public class ObjectPoolManager
{
	static bool isEnabled = false;
	static Dictionary<GameObject, List<GameObject>> freeObjects = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	// a new scene starts with an empty pool
	public static void EnablePoolManager()
	{
		isEnabled = true;
		freeObjects.Clear();
		prefabOf.Clear();
	}

	public static void PrePooled( GameObject prefab, int count )
	{
		for( int i = 0; i < count; i++ ) {
			DestroyPooled( NewObject( prefab ), true );
		}
	}

	static GameObject NewObject( GameObject prefab )
	{
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		if( isEnabled ) {
			prefabOf[ obj ] = prefab;
		}
		return obj;
	}

	public static GameObject CreatePooled( GameObject prefab )
	{
		List<GameObject> list;
		if( freeObjects.TryGetValue( prefab, out list ) ) {
			list.RemoveAll( o => o == null );
			if( list.Count > 0 ) {
				GameObject obj = list[ list.Count - 1 ];
				list.RemoveAt( list.Count - 1 );
				obj.SetActiveRecursively( true );
				return obj;
			}
		}
		return NewObject( prefab );
	}

	// back to the pool (switched off and out of its floor), or destroyed when not pooled
	public static void DestroyPooled( GameObject obj, bool isRecursive )
	{
		GameObject prefab;
		if( obj == null ) {
			return;
		}
		if( !prefabOf.TryGetValue( obj, out prefab ) ) {
			Object.Destroy( obj );
			return;
		}
		obj.transform.parent = null;
		if( isRecursive ) {
			obj.SetActiveRecursively( false );
		}
		else {
			obj.active = false;
		}
		if( !freeObjects.ContainsKey( prefab ) ) {
			freeObjects[ prefab ] = new List<GameObject>();
		}
		if( !freeObjects[ prefab ].Contains( obj ) ) {
			freeObjects[ prefab ].Add( obj );
		}
	}
}
