using UnityEngine;

/// <summary>
/// One shop or flat kind of ShopTable, filled by ShopLibrary.
/// </summary>
public class ShopData
{
	// delivery minutes and level-1 cost in coins of the four slots
	static readonly int[] deliverMinutes = { 1, 5, 15, 60 };
	static readonly int[] baseCost = { 10, 50, 150, 500 };

	public string id;
	public string nameJp = string.Empty;
	public string nameEn = string.Empty;
	public int threshold;
	public string spriteCollectionName = string.Empty;
	public int IndustryType = -1;
	public Color IndustryColor = Color.white;
	ItemData[] items = new ItemData[ CommercialFloorData.ItemMax ];

	public ShopData( string id )
	{
		this.id = id;
		for( int i = 0; i < items.Length; i++ ) {
			items[ i ] = new ItemData( "none" );
		}
	}

	public void SetItemData( int index, string itemId, string nameJ, string nameE, int stock )
	{
		ItemData item = new ItemData( itemId );
		item.ShopId = id;
		item.nameJp = nameJ;
		item.nameEn = nameE;
		item.Stock = stock;
		items[ index ] = item;
	}

	public ItemData GetItemData( int index )
	{
		return items[ index ];
	}

	public string GetName()
	{
		if( LibraryManager.self != null && LibraryManager.self.GetLanguage() ) {
			return nameJp;
		}
		return nameEn;
	}

	public string GetItemName( int index )
	{
		if( index < 0 || index >= items.Length ) {
			return string.Empty;
		}
		return items[ index ].GetName();
	}

	// the item id is its goods sprite
	public string GetGoodsImageName( int index )
	{
		return items[ index ].id;
	}

	public string GetIndustryImageName()
	{
		if( IndustryType < 0 ) {
			return string.Empty;
		}
		return "industry" + IndustryType;
	}

	// delivery time in minutes
	public int GetTime( int index, int level )
	{
		return deliverMinutes[ index ];
	}

	// delivery cost in coins, lowered by the discount rate (0.2 = 20 %)
	public int GetPrice( int index, int level, float rate )
	{
		return Mathf.Max( 1, ( int )( baseCost[ index ] * level * ( 1.0f - rate ) ) );
	}

	// items of one delivery
	public int GetStock( int index, int level )
	{
		return items[ index ].Stock * level;
	}

	// coins one sold item brings: a delivery sells for twice its cost
	public int GetSellPrice( int index, int level )
	{
		return Mathf.Max( 1, baseCost[ index ] * 2 / Mathf.Max( 1, items[ index ].Stock ) );
	}
}
