/*
 * Holds one queued feed entry: its id, its insert time, and separate int status values for
 * Facebook and Twitter, both 0 on a new instance.
 */
using System;
namespace GameTables
{
	public class SNSFeedQueueEntity
	{
		#region Constructor and Deconstructor
		public SNSFeedQueueEntity()
		{
		}
		#endregion
		public int OID { get; set; }
		public string feed_id;
		public DateTime insert_time;
		public int facebook_feed_status;
		public int twitter_feed_status;
	}
}
