/*
 * Holds an avatar_name_id with a floor_seq, names that AvatarEntity and FloorEntity also use, plus
 * spare extra slots. WorkFloorEntity has the same shape.
 */
using System;
namespace GameTables
{
	public class ResidentialFloorEntity
	{
		#region Constructor and Deconstructor
		public ResidentialFloorEntity()
		{
		}
		#endregion
		public int OID { get; set; }
		public string avatar_name_id;
		public int floor_seq;
		public int extra1i;
		public int extra2i;
		public string extra1s;
		public string extra2s;
		public DateTime extra_time1;
		public DateTime extra_time2;
	}
}
