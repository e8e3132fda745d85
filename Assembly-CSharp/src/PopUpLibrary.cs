using UnityEngine;
using System.Collections;

/// <summary>
/// Pop-ups by key from the PopUpTable (mTitle, mText, mIcon).
/// </summary>
public class PopUpLibrary
{
	// null when the table lacks the key
	public static PopUpData GetData(string key)
	{
		Hashtable row = BriterenDataTableManager.Instance.GetTableFromID( "PopUpTable", key );
		if( row == null ) {
			Debug.LogWarning( "PopUp not found: " + key );
			return null;
		}
		return new PopUpData( row["mTitle"].ToString(), row["mText"].ToString(), row["mIcon"].ToString() );
	}
}
