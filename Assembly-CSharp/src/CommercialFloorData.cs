using UnityEngine;
using System;

/// <summary>
/// A shop floor: four item slots, each with its clerk, status, stock and end time. Slot 3 is the
/// crazy menu, opened per floor.
/// </summary>
public class CommercialFloorData : FloorData
{
	public const int ItemMax = 4;
	public const int LevelMax = 5;

	public string[] WorkList = new string[ ItemMax ];
	public int[] ItemStatus = new int[ ItemMax ];
	// stock of the slot: delivered, waiting or left on sale
	public int[] Sales = new int[ ItemMax ];
	// end of the delivery, or time of the next sale
	public DateTime[] EndTime = new DateTime[ ItemMax ];
	public int SoldCount = 0;

	public CommercialFloorData()
	{
		FloorType = ( int )EFloorType.eCommercial;
		for( int i = 0; i < ItemMax; i++ ) {
			WorkList[ i ] = string.Empty;
		}
	}

	// the number of clerks working here
	public override int ParticipantNumber
	{
		get {
			int count = 0;
			foreach( string id in WorkList ) {
				if( !string.IsNullOrEmpty( id ) ) {
					count++;
				}
			}
			return count;
		}
	}

	public bool IsSetClerk( int index )
	{
		return !string.IsNullOrEmpty( WorkList[ index ] );
	}

	public bool IsDelivering( int index )
	{
		return ItemStatus[ index ] == ( int )EItemStatus.eDelivering;
	}

	public bool IsFinishDelivering( int index )
	{
		return ItemStatus[ index ] == ( int )EItemStatus.eFinishDelivering;
	}

	public bool IsOnSale( int index )
	{
		return ItemStatus[ index ] == ( int )EItemStatus.eOnSale;
	}

	// one jewel for every 10 items left on sale (at least 1)
	public int CalcQuickSaleJewel( int index )
	{
		if( !IsOnSale( index ) ) {
			return 0;
		}
		return Mathf.Max( 1, ( Sales[ index ] + 9 ) / 10 );
	}

	// counts sold items and raises the level each time threshold x level items are sold
	public void AddSold( int count, int threshold )
	{
		SoldCount += count;
		while( Level < LevelMax && threshold > 0 && SoldCount >= threshold * Level ) {
			Level++;
		}
	}
}
