/*
 * Holds one record of account-wide values: user and tower identifiers, SNS ids and names, coin as
 * a double, jewel and jewel_free as ints, upgrade levels, tutorial and notification arrays, config
 * flags and spare slots. A new instance starts with config_se, config_music and the four
 * notification flags set to true.
 */
using System;
namespace GameTables
{
	public class MiscellEntity
	{
		#region Constructor and Deconstructor
		public MiscellEntity()
		{
		}
		#endregion

		public int OID { get; set; }

		// Data
		public string user_uid;
		public string tower_code;
		public string user_name;
		public string user_facebook_id;
		public string user_facebook_name;
		public string user_twitter_id;
		public string user_twitter_name;
		public string user_twitter_screen_name;
		public double coin;
		public int jewel;
		public int jewel_free;
		public int config;
		public int elv_level;
		public int slot_level;
		public int energy_level_speed;
		public int energy_level_maximum;
		public int weapon_level_slower;
		public int weapon_level_poison;
		public int weapon_level_sink;
		public int weapon_level_damage;
		public int weapon_level_extra;
		/// <summary>
		/// Neither array has an initializer, so both are null on a new instance and get their
		/// lengths from whatever assigns them.
		/// </summary>
		public int[] tutorial_status;
		public bool[] config_push_notification;
		public bool is_lucky_time_running;
		/// <summary>
		/// This float sits beside is_lucky_time_running, and nothing here keeps the two consistent.
		/// </summary>
		public float lucky_time_duration;
		public bool config_se = true;
		public bool config_music = true;
		public bool config_notification1 = true;
		public bool config_notification2 = true;
		public bool config_notification3 = true;
		public bool config_notification4 = true;
		public DateTime update_time;
		public DateTime next_event_time;
		/// <summary>
		/// The explicit false matches the bool default, so this line and the next change nothing at
		/// construction.
		/// </summary>
		public bool is_reviewed = false;
		public bool is_104_user = false;

		// Extra
		public int extra1i;
		public int extra2i;
		public int extra3i;
		public int extra4i;
		public int extra5i;
		public int extra6i;
		public int extra7i;
		public string extra1s;
		public string extra2s;
		public string extra3s;
		public string extra4s;
		public string extra5s;
		public string extra6s;
		public string extra7s;
		public DateTime extra_time1;
		public DateTime extra_time2;
		public DateTime extra_time3;
		public DateTime extra_time4;
		public DateTime extra_time5;
		public DateTime extra_time6;
		public DateTime extra_time7;
		public DateTime extra_time8;
	}
}
