/*
 * Holds one record keyed by OID with a rival_id, win and lose counts, a float progress, four
 * has_cm values stored as ints, an end time and spare extra slots.
 */
using System;
namespace GameTables
{
	public class AttackEntity
	{
		public AttackEntity()
		{
		}
		#region Data Table

		public int OID { get; set; }
		
		public int rival_id;
		public int win;
		public int lose;
		public int lover;
		public float progress;
		public int has_cm1;
		public int has_cm2;
		public int has_cm3;
		public int has_cm4;
		public DateTime end_time;
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime extra_time1;
		public DateTime extra_time2;
		#endregion
	}
}
