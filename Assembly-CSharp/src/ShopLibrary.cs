/*
 * Builds the static shop cache from "ShopTable". Each row becomes a ShopData with its item slots
 * filled through SetItemData. The industry type and colour come from the key prefix, and each
 * recognised type is counted in floorTypeMax. When the last item slot has stock, that item is also
 * registered in cmList under its item id. The static getters return new "none" objects on a miss
 * rather than null, so callers always get an object back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Load tests these prefixes with StartsWith in the order Residential, Food, Entertain, Service,
/// Retail; the first match wins.
/// </summary>
public struct FloorIdPrefix
{
	public readonly static string Food = "food";
	public readonly static string Entertain = "enter";
	public readonly static string Service = "service";
	public readonly static string Retail = "retail";
	public readonly static string Residential = "residential";
}

public class ShopLibrary : MonoBehaviour
{
    public TextAsset table;
    
    public static int Count {
        get{
            return dataList.Count;
        }
    }
	
	public void Load()
	{
		var table		= BriterenDataTableManager.Instance.GetTable("ShopTable"); 
		foreach(string key in table.Keys) {
			Hashtable	row					= BriterenDataTableManager.Instance.GetTableFromID("ShopTable",key);
			ShopData	data				= new ShopData(key);
			data.nameJp						= row["mTextJ"].ToString();
			data.nameEn						= row["mTextE"].ToString();
			// The (int) cast unboxes, so the cell must already hold a boxed int, or an
			// InvalidCastException is thrown.
			data.threshold					= (int)row["mThreshold"];
			for (int i = 0; i < CommercialFloorData.ItemMax; i++) {
				// Column names are 1-based, so slot i = 0 reads mItemID1, mItemJ1, mItemE1 and
				// mStock1. With an ItemMax of 3, slot 2 reads the columns ending in 3.
				int	index 	= i + 1;
                int stock = (int)row["mStock" + index];
                data.SetItemData(i,
									 row["mItemID" + index].ToString(),
									 row["mItemJ" + index].ToString(),
									 row["mItemE" + index].ToString(),
				                     stock
				);
				// Only the final slot, and only when its stock is above zero, is added to cmList.
				// Add throws if two shops register the same item id.
				if(i == CommercialFloorData.ItemMax - 1 && stock > 0) {//crazy
					cmList.Add(row["mItemID" + index].ToString(), data.GetItemData(i));
				}
			}
			data.spriteCollectionName 		= row["mCollection"].ToString();
			// A key matching no prefix keeps the default type and colour and is not counted, but
			// it is still stored in dataList.
			bool isValidKey = true;
			if(key.StartsWith(FloorIdPrefix.Residential)) {
				data.IndustryType = (int)FloorData.EIndustryType.eResidential;
				data.IndustryColor = Constants.IndustryColor.Residential;
			}
			else if(key.StartsWith(FloorIdPrefix.Food)) {
				data.IndustryType = (int)FloorData.EIndustryType.eFood;
				data.IndustryColor = Constants.IndustryColor.Food;
			}
			else if(key.StartsWith(FloorIdPrefix.Entertain)) {
				data.IndustryType = (int)FloorData.EIndustryType.eEntertainment;
				data.IndustryColor = Constants.IndustryColor.Entertainment;
			}
			else if(key.StartsWith(FloorIdPrefix.Service)) {
				data.IndustryType = (int)FloorData.EIndustryType.eService;
				data.IndustryColor = Constants.IndustryColor.Service;
			}
			else if(key.StartsWith(FloorIdPrefix.Retail)) {
				data.IndustryType = (int)FloorData.EIndustryType.eRetail;
				data.IndustryColor = Constants.IndustryColor.Retail;
			}
			else {
				isValidKey = false;
			}
			
			if(isValidKey) {
				// The enum value cast to int indexes the five-slot array. These counts are never
				// reset.
				floorTypeMax[data.IndustryType]++;
			}
			// Add throws on a key already present, so a second Load fails on its first row.
			dataList.Add(data.id, data);
		}
	}
	
	public static ShopData GetData(string id)
	{
		if(dataList.ContainsKey(id)) {
			return dataList[id];
		}
		// A miss builds a new ShopData from "none" on each call; nothing is cached.
		return new ShopData("none");
	}
	
	public static int GetFloorTypeMax(int targetType)
	{
		// There is no range check, so a targetType outside 0 to 4 throws IndexOutOfRangeException.
		return floorTypeMax[targetType];
	}
	
	public static ShopData GetDataForCrazyMenuName(string cmId)
	{
		if(cmList.ContainsKey(cmId)) {
			// This resolves the item to its shop through ItemData.ShopId. If that shop is absent,
			// GetData still returns the "none" object.
			return GetData(cmList[cmId].ShopId);
		}
		return new ShopData("none");
	}

	public static ItemData GetCrazyMenu(string cmId)
	{
		if(cmList.ContainsKey(cmId)) {
			return cmList[cmId];
		}
		return new ItemData("none");
	}
	
	public static Dictionary<string, ShopData> dataList 		= new Dictionary<string, ShopData>();
	public static Dictionary<string, ItemData> cmList 			= new Dictionary<string, ItemData>();
	//クレパラ　店数
	public static int[] floorTypeMax 							= new int[5];
}
