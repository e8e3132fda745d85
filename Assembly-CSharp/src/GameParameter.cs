using UnityEngine;

/// <summary>
/// Fixed game balance values.
/// </summary>
public class GameParameter
{
	static GameParameter instance;

	public static GameParameter Instance {
		get {
			if( instance == null ) {
				instance = new GameParameter();
			}
			return instance;
		}
	}

	// coins per floor for a visitor carried up
	public static int ElevatorCoin { get { return 5; } }
	// jewels for one floor doping
	public static int FloorDopingJewel { get { return 3; } }
	// a new game starts with these
	public static int StartCoin { get { return 1000; } }
	public static int StartJewel { get { return 30; } }
	public static int MaxElvLevel { get { return 4; } }
	public static int MaxSlotLevel { get { return 3; } }

	// seconds between event lotteries
	public int EventLotterySecond { get { return 600; } }

	// lines of the slot that pay, by slot level 1 to 3
	static readonly int[] slotEffectiveLines = { 1, 2, 3 };

	public int GetSlotEffectiveLine(int slotLevel)
	{
		int index = Mathf.Clamp( slotLevel - 1, 0, slotEffectiveLines.Length - 1 );
		return slotEffectiveLines[index];
	}
}
