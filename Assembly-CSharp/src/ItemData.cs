using UnityEngine;

/// <summary>
/// One item of a shop (ShopTable mItemIDn): its names and its stock for one delivery at level 1.
/// </summary>
public class ItemData
{
	public string id;
	public string ShopId = string.Empty;
	public string nameJp = string.Empty;
	public string nameEn = string.Empty;
	public int Stock;

	public ItemData( string id )
	{
		this.id = id;
	}

	public string GetName()
	{
		if( LibraryManager.self != null && LibraryManager.self.GetLanguage() ) {
			return nameJp;
		}
		return nameEn;
	}
}
