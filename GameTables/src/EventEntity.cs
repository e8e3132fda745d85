/*
 * Holds one event row tied to a floor by floor_id and floor_seq, with an int status, a creation
 * time and spare slots. FloorEntity also uses these field names.
 */
using System;
namespace GameTables
{
	public class EventEntity
	{
		public EventEntity()
		{
		}
		#region Data Table
		
		public int OID { get; set; }
		
		public string event_id;
		public string floor_id;
		public int floor_seq;
		public int event_status;
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime event_creation_time;
		public DateTime extra_time1;
		public DateTime extra_time2;
		#endregion
	}
}
