using UnityEngine;
using System.Collections;

/// <summary>
/// Texts by key from the TextTable (mTextJ, mTextE).
/// </summary>
public class LanguageLibrary
{
	// the key itself when the table lacks it
	public static string GetText(string key)
	{
		if( string.IsNullOrEmpty( key ) ) {
			return string.Empty;
		}
		Hashtable row = BriterenDataTableManager.Instance.GetTableFromID( "TextTable", key );
		if( row == null ) {
			Debug.LogWarning( "Text not found: " + key );
			return key;
		}
		return row[LibraryManager.IsJapanese ? "mTextJ" : "mTextE"].ToString();
	}
}
