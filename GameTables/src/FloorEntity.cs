/*
 * Holds one floor record with ids, int status, type and level values, a build end time, an
 * event_id, and four item slots that each repeat a status, count and end time triple. Nothing here
 * bounds any of these values.
 */
using System;
namespace GameTables
{
	public class FloorEntity
	{
		#region Constructor and Deconstructor
		public FloorEntity()
		{
		}
		#endregion
		public int OID { get; set; }
		public string floor_id;
		public int floor_seq;
		public int floor_status;
		public int floor_type;
		public int floor_state;
		public int industry_type;
		public DateTime build_endtime;
		public string event_id;
		public int has_cm;
		public int floor_level;
		/// <summary>
		/// item1 to item4 share the same three-field shape, so a change to one slot's fields likely
		/// needs the same change in the other three.
		/// </summary>
		public int item1_status;
		public int item1_count;
		public DateTime item1_endtime;
		public int item2_status;
		public int item2_count;
		public DateTime item2_endtime;
		public int item3_status;
		public int item3_count;
		public DateTime item3_endtime;
		public int item4_status;
		public int item4_count;
		public DateTime item4_endtime;
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime extra_time1;
		public DateTime extra_time2;
	}
}
