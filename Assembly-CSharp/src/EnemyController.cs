using UnityEngine;

/// <summary>
/// An enemy made by EnemySpawner: its data, its strength rate, and whether its model stands in
/// (Enemy000) for a missing one.
/// </summary>
public class EnemyController : MonoBehaviour
{
	public EnemyData data;
	public float rate = 1.0f;
	public bool missing;

	public void InitSetting( EnemyData _data, float _rate, bool _missing )
	{
		data = _data;
		rate = _rate;
		missing = _missing;
	}
}
