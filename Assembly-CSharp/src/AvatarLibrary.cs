using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Avatar names from the name table. Name ids are a group digit and three digits: group 0
/// family names, 1 family names of gender 1, 2 to 4 given names of genders 1 to 3. NameRange[g]
/// is the number of names in group g.
/// </summary>
public class AvatarLibrary
{
	const string NameTable = "AvatarNameTable";
	static int[] nameRange = null;
	static Dictionary<string, AvatarName> names = new Dictionary<string, AvatarName>();

	public static int[] NameRange
	{
		get {
			Load();
			return nameRange;
		}
	}

	static void Load()
	{
		if( nameRange != null ) {
			return;
		}
		nameRange = new int[ 5 ];
		Hashtable table = BriterenDataTableManager.Instance.GetTable( NameTable );
		foreach( string key in table.Keys ) {
			Hashtable row = ( Hashtable )table[ key ];
			AvatarName name = new AvatarName();
			name.NameCul = row[ "mCul" ].ToString();
			name.NameJPN = row[ "mNameJ" ].ToString();
			name.NameENG = row[ "mNameE" ].ToString();
			names[ key ] = name;
			nameRange[ key[ 0 ] - '0' ]++;
		}
	}

	// null for an unknown id
	public static AvatarName GetAvatarName( string nameId )
	{
		Load();
		AvatarName name;
		names.TryGetValue( nameId ?? string.Empty, out name );
		return name;
	}

	// the accessory or weapon of that id, or null
	public static AvatarEquipmentData GetAvatarEquipmentData( string equipName )
	{
		return AvatarPartsManager.Instance.GetAvatarPartsData( equipName ) as AvatarEquipmentData;
	}
}
