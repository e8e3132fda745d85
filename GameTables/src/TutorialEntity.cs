/*
 * Holds OID and one hundred bool fields named _00 to _99, with no other members, and a new
 * instance has every flag false. The flags are separate fields, not an array, so code that walks
 * them by number must spell out each name or use reflection. They are not linked here to
 * MiscellEntity.tutorial_status, which is an int array.
 */
namespace GameTables
{
	public class TutorialEntity
	{
		public TutorialEntity()
		{
		}
		#region Data Table
		public int OID { get; set; }
		/// <summary>
		/// Two-digit names keep the fields in numeric order when sorted as text, from _00 up to
		/// _99.
		/// </summary>
		public bool _00;
		public bool _01;
		public bool _02;
		public bool _03;
		public bool _04;
		public bool _05;
		public bool _06;
		public bool _07;
		public bool _08;
		public bool _09;
		public bool _10;
		public bool _11;
		public bool _12;
		public bool _13;
		public bool _14;
		public bool _15;
		public bool _16;
		public bool _17;
		public bool _18;
		public bool _19;
		public bool _20;
		public bool _21;
		public bool _22;
		public bool _23;
		public bool _24;
		public bool _25;
		public bool _26;
		public bool _27;
		public bool _28;
		public bool _29;
		public bool _30;
		public bool _31;
		public bool _32;
		public bool _33;
		public bool _34;
		public bool _35;
		public bool _36;
		public bool _37;
		public bool _38;
		public bool _39;
		public bool _40;
		public bool _41;
		public bool _42;
		public bool _43;
		public bool _44;
		public bool _45;
		public bool _46;
		public bool _47;
		public bool _48;
		public bool _49;
		public bool _50;
		public bool _51;
		public bool _52;
		public bool _53;
		public bool _54;
		public bool _55;
		public bool _56;
		public bool _57;
		public bool _58;
		public bool _59;
		public bool _60;
		public bool _61;
		public bool _62;
		public bool _63;
		public bool _64;
		public bool _65;
		public bool _66;
		public bool _67;
		public bool _68;
		public bool _69;
		public bool _70;
		public bool _71;
		public bool _72;
		public bool _73;
		public bool _74;
		public bool _75;
		public bool _76;
		public bool _77;
		public bool _78;
		public bool _79;
		public bool _80;
		public bool _81;
		public bool _82;
		public bool _83;
		public bool _84;
		public bool _85;
		public bool _86;
		public bool _87;
		public bool _88;
		public bool _89;
		public bool _90;
		public bool _91;
		public bool _92;
		public bool _93;
		public bool _94;
		public bool _95;
		public bool _96;
		public bool _97;
		public bool _98;
		public bool _99;
		#endregion
	}
}
