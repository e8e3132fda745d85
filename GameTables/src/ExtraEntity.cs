/*
 * Holds only OID and generic spare slots: fifteen ints, fifteen strings and seven timestamps,
 * numbered from 01, with no meaning given in code. A new instance has every int at 0, every string
 * null and every DateTime at DateTime.MinValue. A reader therefore cannot tell an unset slot from
 * one that was explicitly set to those values.
 */
using System;
namespace GameTables
{
	public class ExtraEntity
	{
		#region Constructor, Deconstructor
		public ExtraEntity()
		{
		}
		#endregion
		#region Data Table
		public int OID { get; set; }
		public int extra01i;
		public int extra02i;
		public int extra03i;
		public int extra04i;
		public int extra05i;
		public int extra06i;
		public int extra07i;
		public int extra08i;
		public int extra09i;
		public int extra10i;
		public int extra11i;
		public int extra12i;
		public int extra13i;
		public int extra14i;
		public int extra15i;
		public string extra01s;
		public string extra02s;
		public string extra03s;
		public string extra04s;
		public string extra05s;
		public string extra06s;
		public string extra07s;
		public string extra08s;
		public string extra09s;
		public string extra10s;
		public string extra11s;
		public string extra12s;
		public string extra13s;
		public string extra14s;
		public string extra15s;
		public DateTime extra_time1;
		public DateTime extra_time2;
		public DateTime extra_time3;
		public DateTime extra_time4;
		public DateTime extra_time5;
		public DateTime extra_time6;
		public DateTime extra_time7;
		#endregion
	}
}
