using GameTables;

/// <summary>
/// The saved score of the attacks on one rival tower (its AttackEntity): wins, the lover (the
/// tower's treasure) and the four crazy menu flags.
/// </summary>
public class BattleScoreData
{
	AttackEntity entity;

	public BattleScoreData( AttackEntity entity )
	{
		this.entity = entity;
	}

	// 1 when the tower's treasure (its lover) was taken
	public int Item
	{
		get { return entity.lover; }
	}

	public int Win
	{
		get { return entity.win; }
	}

	public int CrazyMenuNum
	{
		get { return RivalTowerData.cm_num; }
	}

	// not 0 when the crazy menu index was won
	public int getCrazyMenu( int index )
	{
		switch( index ) {
		case 0: return entity.has_cm1;
		case 1: return entity.has_cm2;
		case 2: return entity.has_cm3;
		case 3: return entity.has_cm4;
		}
		return 0;
	}
}
