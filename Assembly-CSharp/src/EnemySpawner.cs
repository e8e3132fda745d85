/*
 * Looks up enemy data (falling back to entry 1), loads its numbered prefab from Resources (falling
 * back to prefab 0), instantiates it and hands the data, rate and a missing-prefab flag to its
 * controller.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
	public static GameObject Create(int emNo, float rate)
	{
		EnemyData emData = EnemyLibrary.GetData(emNo);
		if (emData == null) {
			emData = EnemyLibrary.GetData(1);
		}
		

		bool missing = false;

		// The prefab id is padded to three digits, e.g. id 7 gives EnemiesRes/Enemy007.
		string emPath = string.Format("EnemiesRes/Enemy{0:D3}", emData.PrefabId);

		Object emObj = Resources.Load(emPath, typeof(GameObject));
		if (emObj == null) {
			Debug.LogWarning("Missing Enemy Prefab: " + emPath);

			emPath = string.Format("EnemiesRes/Enemy{0:D3}", 0);
			emObj = Resources.Load(emPath, typeof(GameObject));
			// Tells InitSetting that the requested prefab was not found.
			missing = true;
		}

		GameObject result = Instantiate(emObj) as GameObject;

		if (result != null) {
			EnemyController emController = result.GetComponent<EnemyController>();
			// An instance without an EnemyController is returned unconfigured.
			if(emController != null) {
				emController.InitSetting(emData, rate, missing);
			}
		}
		
		return result;
	}
}
