/*
 * Holds one friend record: an int category, identifiers and names, floor and avatar counts, coin
 * as a double like MiscellEntity.coin, a jewel count, and insert and last gift times.
 */
using System;
namespace GameTables
{
	public class SNSFriendsEntity
	{
		#region Constructor and Destructor
		public SNSFriendsEntity()
		{
		}
		#endregion

		public int OID { get; set; }
		public int friend_category;
		public string friend_guid;
		public string friend_sub_id;
		public string friend_tower_name;
		public string friend_sns_name;
		public int friend_floor_num;
		public int friend_avatar_num;
		public double friend_coin;
		public int friend_jewel; 
		public DateTime insert_time;
		/// <summary>
		/// This defaults to DateTime.MinValue, so on a new record it is earlier than any real gift
		/// time.
		/// </summary>
		public DateTime last_jewel_gift_time;
	}
}
