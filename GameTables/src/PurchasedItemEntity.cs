/*
 * Holds one purchased item's string item_id keyed by OID, plus two int, two string and two
 * timestamp spare slots.
 */
using System;
namespace GameTables
{
	public class PurchasedItemEntity
	{
		public PurchasedItemEntity()
		{
		}
		#region Data Table
		
		public int OID { get; set; }
		
		public string item_id;
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime extra_time1;
		public DateTime extra_time2;
		#endregion
	}
}
