/*
 * Builds one floor event from its EventTable row, fetched by id through BriterenDataTableManager,
 * and pairs it with the floor sequence where it runs. GetIdList gives every id of that table, so
 * callers can try events in turn and construct each with the constructor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One floor event: its row of EventTable (who takes part, how they stand, the jewel reward) and
/// where it runs. Types: 0 no avatar, 1 a new avatar, 2 an avatar of the floor.
/// </summary>
public class EventData
{
	public const string TABLE = "EventTable";

	public int ID { get; set; }
	public int FloorSeq { get; set; }
	public int CriminalType { get; set; }
	public int TargetType { get; set; }
	public int CriminalGender { get; set; }
	public int TargetGender { get; set; }
	public int CriminalDir { get; set; }
	public int TargetDir { get; set; }
	public string CriminalEquip { get; set; }
	public string TargetEquip { get; set; }
	public string CriminalAnim { get; set; }
	public string TargetAnim { get; set; }
	public Vector3 CriminalPos { get; set; }
	public Vector3 TargetPos { get; set; }
	public int GetJewel { get; set; }

	public EventData(int id, int floorSeq)
	{
		// The table keys rows by the id's string form; GetIdList parses those same keys back into
		// ints.
		Hashtable row = BriterenDataTableManager.Instance.GetTableFromID( TABLE, id.ToString() );
		ID = id;
		FloorSeq = floorSeq;
		// The (int) casts unbox, so these columns must hold boxed ints; the positions go through
		// Convert.ToSingle instead, which accepts any numeric type.
		CriminalType = (int)row["mCriminalType"];
		TargetType = (int)row["mTargetType"];
		CriminalGender = (int)row["mCriminalSex"];
		TargetGender = (int)row["mTargetSex"];
		CriminalDir = (int)row["mCriminalDir"];
		TargetDir = (int)row["mTargetDir"];
		CriminalEquip = row["mCriminalEquip"].ToString();
		TargetEquip = row["mTargetEquip"].ToString();
		CriminalAnim = row["mCriminalAnim"].ToString();
		TargetAnim = row["mTargetAnim"].ToString();
		CriminalPos = new Vector3( Convert.ToSingle( row["mCriminalX"] ), Convert.ToSingle( row["mCriminalY"] ), 0.0f );
		TargetPos = new Vector3( Convert.ToSingle( row["mTargetX"] ), Convert.ToSingle( row["mTargetY"] ), 0.0f );
		GetJewel = (int)row["mJewel"];
	}

	// the ids of EventTable
	public static List<int> GetIdList()
	{
		List<int> ids = new List<int>();
		var table = BriterenDataTableManager.Instance.GetTable( TABLE );
		// Hashtable key order is unspecified, so the list order is not the table's row order.
		foreach( string key in table.Keys ) {
			ids.Add( int.Parse( key ) );
		}
		return ids;
	}
}
