using UnityEngine;
using GameTables;

/// <summary>
/// The player's coins, jewels and levels, kept in the saved settings record.
/// </summary>
public class ApplicationData
{
	MiscellEntity entity;

	public ApplicationData(MiscellEntity entity)
	{
		this.entity = entity;
	}

	public int Coin { get { return (int)entity.coin; } }
	public int Jewel { get { return entity.jewel; } }
	public int ElvLevel { get { return entity.elv_level; } }
	public int SlotLevel { get { return entity.slot_level; } }
	public int BattleItemChargeLevel { get { return entity.energy_level_speed; } }
	public int BattleItemCostLevel { get { return entity.energy_level_maximum; } }

	// a slot spin was asked for this frame
	public bool IsPlaySlot { get; set; }
	// set while a rival battle runs
	public bool BattleMode { get; set; }

	public bool IsBattleMode()
	{
		return BattleMode;
	}

	public void AddCoin(int value, bool isEffect, bool isSave)
	{
		entity.coin += value;
		if( isSave ) {
			Save();
		}
	}

	// value < 0 spends; usageCode tells what for
	public void AddJewel(int value, int usageCode, bool isSave = true)
	{
		entity.jewel += value;
		Debug.Log( string.Format( "Jewel {0:+#;-#;0} ({1}): {2}", value, usageCode, entity.jewel ) );
		if( isSave ) {
			Save();
		}
	}

	// true when the player holds at least price jewels
	public bool IsSubJewel(int price)
	{
		return entity.jewel >= price;
	}

	public bool IsElvMaxLevel()
	{
		return entity.elv_level >= GameParameter.MaxElvLevel;
	}

	public bool IsSlotMaxLevel()
	{
		return entity.slot_level >= GameParameter.MaxSlotLevel;
	}

	public void UpgradeElv()
	{
		if( !IsElvMaxLevel() ) {
			entity.elv_level++;
			Save();
		}
	}

	public void UpgradeSlot()
	{
		if( !IsSlotMaxLevel() ) {
			entity.slot_level++;
			Save();
		}
	}

	public void Save()
	{
		CrazyTowerDatabaseHelper.Instance.UpdateMiscell( entity );
	}
}
