using UnityEngine;
using GameTables;

/// <summary>
/// Holds the player's ApplicationData, loaded from the saved record at the start.
/// </summary>
public class ApplicationDataManager
{
	static ApplicationData appData;

	public static ApplicationData AppData {
		get {
			if( appData == null ) {
				Load();
			}
			return appData;
		}
	}

	// reads the saved record, or starts a new game from GameParameter's values and saves it
	public static void Load()
	{
		CrazyTowerDatabaseHelper helper = CrazyTowerDatabaseHelper.Instance;
		helper.ClearCache();
		MiscellEntity entity = helper.SelectMiscell();
		if( entity == null ) {
			entity = new MiscellEntity();
			entity.coin = GameParameter.StartCoin;
			entity.jewel = GameParameter.StartJewel;
			entity.elv_level = 1;
			entity.slot_level = 1;
			entity.energy_level_speed = 1;
			entity.energy_level_maximum = 1;
			entity.user_uid = System.Guid.NewGuid().ToString( "N" );
			helper.UpdateMiscell( entity );
			Debug.Log( "New game" );
		}
		appData = new ApplicationData( entity );
		Debug.Log( string.Format( "Player: {0} coins, {1} jewels, elevator {2}, slot {3}", appData.Coin, appData.Jewel, appData.ElvLevel, appData.SlotLevel ) );
	}
}
