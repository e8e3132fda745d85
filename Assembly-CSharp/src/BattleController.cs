using UnityEngine;

/// <summary>
/// The battle against a rival tower: battle mode on the application data while the attack runs,
/// and the crazy menu the battle won.
/// </summary>
public class BattleController : MonoBehaviour
{
	static BattleController instance;

	private int crazyMenu = -1;

	public static BattleController Instance
	{
		get { return instance; }
	}

	// index of the rival's crazy menu won by the battle; negative when none
	public int GetCrazyMenu
	{
		get { return crazyMenu; }
	}

	void Awake()
	{
		instance = this;
	}

	// enters battle mode; crazyMenuIndex is the crazy menu the battle wins (-1 none)
	public void BattleStart( int crazyMenuIndex )
	{
		crazyMenu = crazyMenuIndex;
		ApplicationDataManager.AppData.BattleMode = true;
		Debug.Log( "Battle start: " + crazyMenuIndex );
	}

	public void BattleEnd()
	{
		ApplicationDataManager.AppData.BattleMode = false;
		Debug.Log( "Battle end" );
	}
}
