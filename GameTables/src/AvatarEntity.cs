/*
 * Holds one avatar record: name ids and display names, int attribute values, the floors it lives
 * and works on, string part ids with int pre_ counterparts, colour arrays, SNS ids, and heal and
 * tension timestamps. It has no methods, so nothing here checks or bounds these values.
 */
using System;
namespace GameTables
{
	public class AvatarEntity
	{
		#region Constructor and Deconstructor
		public AvatarEntity()
		{
		}
		#endregion

		public int OID { get; set; }

		// Data
		public string avatar_id;
		public string avatar_name_id;
		public string avatar_lastname_id;
		public string avatar_firstname_id;
		public string avatar_name_j;
		public string avatar_name_e;
		public int avatar_type;
		public int food;
		public int entertainment;
		public int service;
		public int retail;
		public int craziness;
		public int max_craziness;
		public int residential_floor;
		public int work_floor;
		public int localOrderInFloor;
		/// <summary>
		/// There are fifteen string part slots. Each of them except head has a matching pre_ int
		/// below, fourteen in all, so code that pairs them by name must handle head separately.
		/// </summary>
		public string head;
		public string body;
		public string body2;
		public string arm_l;
		public string arm_r;
		public string arm_l2;
		public string arm_r2;
		public string leg_l;
		public string leg_r;
		public string leg_l2;
		public string leg_r2;
		public string deco_h;
		public string deco_b;
		public string weapon_l;
		public string weapon_r;
		public int pre_body;
		public int pre_body2;
		public int pre_arm_l;
		public int pre_arm_r;
		public int pre_arm_l2;
		public int pre_arm_r2;
		public int pre_leg_l;
		public int pre_leg_r;
		public int pre_leg_l2;
		public int pre_leg_r2;
		public int pre_deco_h;
		public int pre_deco_b;
		public int pre_weapon_l;
		public int pre_weapon_r;
		/// <summary>
		/// Both colour arrays have no initializer and are null on a new instance until something
		/// assigns them.
		/// </summary>
		public int[] avatar_rgb;
		public int[] head_rgb;
		public string twitter_id;
		public string facebook_id;
		public bool is_battle;
		public bool is_grenaded;
		public DateTime begin_heal_time;
		public DateTime last_heal_time;
		public int favorite_industry;
		public int tension_value; //- 緊張値
		public DateTime tension_time; //- 緊張値更新時刻

		// Extra
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime extra_time1;
		public DateTime extra_time2;

	}
}
