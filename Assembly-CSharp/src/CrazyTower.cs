using UnityEngine;
using System.Collections;
using CrazyTowerDatabase;

/// <summary>
/// The start class on the tower scene's root: loads the tables, opens the player's database,
/// restores the player data and then the tower.
/// </summary>
public class CrazyTower : MonoBehaviour
{
	// address of the store page for updating the app
	public static string UpdateAppURL = "market://details?id=tower";

	// speed factor of animations
	public static float GameSpeed { get; set; }

	static CrazyTower()
	{
		GameSpeed = 1f;
	}

	void Awake()
	{
		DatabaseFactory.SwitchToUserDatabase();
		LibraryManager.self.Load();
		ApplicationDataManager.Load();
		TutorialManager.Load();
		// floors restore themselves in FloorManager.Awake
	}

	void Start()
	{
		StartCoroutine( Restore() );
	}

	// after every manager's Awake and Start
	IEnumerator Restore()
	{
		yield return null;
		// residents
		CrazyTowerDatabaseHelper.Instance.SelectAvatarInfo();
		if( AvatarManager.Instance != null ) {
			AvatarManager.Instance.RestoreAvatar();
		}
		// events
		EventManager.RestoreEventList();
		// a new tower starts with the first help
		if( !TutorialManager.IsFinish( "t_ApartmentA" ) ) {
			TutorialManager.Instance.StartTutorial( "t_ApartmentA" );
		}
		Debug.Log( "Tower ready" );
	}

	public static void OpenURL_UpdateApp()
	{
		Application.OpenURL( UpdateAppURL );
	}
}
