/*
 * Each getter builds a new opaque Color on every read, because the three-argument constructor sets
 * alpha to 1. The five getters share no state, so changing a returned value affects no other
 * caller.
 */
using UnityEngine;

namespace Constants
{
	/// <summary>
	/// Label colour of each industry.
	/// </summary>
	public class IndustryColor
	{
		public static Color Residential { get { return new Color( 0.4f, 0.8f, 0.3f ); } }
		public static Color Food { get { return new Color( 1f, 0.5f, 0.2f ); } }
		public static Color Entertainment { get { return new Color( 0.9f, 0.3f, 0.7f ); } }
		public static Color Service { get { return new Color( 0.3f, 0.6f, 1f ); } }
		public static Color Retail { get { return new Color( 1f, 0.85f, 0.2f ); } }
	}
}
