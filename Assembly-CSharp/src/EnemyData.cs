/// <summary>
/// One row of EnemyTable: the enemy's number and its prefab (EnemiesRes/EnemyNNN).
/// </summary>
public class EnemyData
{
	public int Id;
	public int PrefabId;
}
