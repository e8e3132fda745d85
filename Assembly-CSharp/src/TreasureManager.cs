/*
 * At start, reveals each listed treasure whose rival tower, matched by treasure name, has a stored
 * battle record with Item equal to 1.
 */
using UnityEngine;


public class TreasureManager : MonoBehaviour
{
    
    public TreasureController[] treasureList;
    
    
    ApplicationData appData;
    
	void Start()
	{
		foreach (TreasureController t in treasureList)
		{
			RivalTowerData data = RivalTowerLibrary.GetDataForTreasureName(t.treasureName);
			
			// Treasures with no matching tower or no battle record stay hidden.
			if (data != null)
			{
				BattleScoreData battleScore = CrazyTowerDatabaseHelper.Instance.SelectBattleInfo (data.uid);
				
				if (battleScore != null)
				{
					if (battleScore.Item == 1)
					{
						t.Open ();
					}
				}
			}
		}
	}
}
