using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// Data tables shipped as Resources/&lt;Table&gt;.json: an object of rows keyed by row id,
/// each row an object of columns. Int columns come back boxed as int.
/// </summary>
public class BriterenDataTableManager
{
	static BriterenDataTableManager instance;
	Dictionary<string, Hashtable> tables = new Dictionary<string, Hashtable>();

	public static BriterenDataTableManager Instance {
		get {
			if( instance == null ) {
				instance = new BriterenDataTableManager();
			}
			return instance;
		}
	}

	// rows keyed by row id; null when the table is not shipped
	public Hashtable GetTable(string tableName)
	{
		Hashtable table;
		if( !tables.TryGetValue( tableName, out table ) ) {
			table = Read( tableName );
			tables[tableName] = table;
		}
		return table;
	}

	// one row, or null
	public Hashtable GetTableFromID(string tableName, string id)
	{
		Hashtable table = GetTable( tableName );
		if( table == null || id == null ) {
			return null;
		}
		return table[id] as Hashtable;
	}

	static Hashtable Read(string tableName)
	{
		string path = Path.Combine( AppContext.BaseDirectory, "Resources", tableName + ".json" );
		if( !File.Exists( path ) ) {
			Debug.LogWarning( "Data table not found: " + tableName );
			return null;
		}
		JsonData json = JsonMapper.ToObject( File.ReadAllText( path ) );
		Hashtable table = new Hashtable();
		foreach( string key in json.Keys ) {
			JsonData cells = json[key];
			Hashtable row = new Hashtable();
			foreach( string column in cells.Keys ) {
				row[column] = Cell( cells[column] );
			}
			table[key] = row;
		}
		return table;
	}

	static object Cell(JsonData cell)
	{
		if( cell == null ) {
			return string.Empty;
		}
		if( cell.IsInt ) {
			return (int)cell;
		}
		if( cell.IsLong ) {
			return (int)(long)cell;
		}
		if( cell.IsDouble ) {
			return (double)cell;
		}
		if( cell.IsBoolean ) {
			return (bool)cell;
		}
		return cell.ToString();
	}
}
