/*
 * Loads "TutorialDataTable" rows into TutorialData entries, keyed by their mDataKey column rather
 * than the row key. Lookups go by that key through the dictionary, or by numeric Id through a
 * linear scan. Both lookups return null when nothing matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLibrary : MonoBehaviour
{
	public TutorialLibrary()
	{
		
	}	
	
	public void Load() {
		var table = BriterenDataTableManager.Instance.GetTable("TutorialDataTable"); 
		foreach(string key in table.Keys) {
			Hashtable	param							= BriterenDataTableManager.Instance.GetTableFromID("TutorialDataTable",key);;
			TutorialData	data				= new TutorialData();
			data.Id							= int.Parse(param["mID"].ToString());
			data.DataKey					= param["mDataKey"].ToString();
			data.PopUpKey					= param["mPopUpKey"].ToString();
            data.Coin = (int)param["mAddCoin"];
            data.Jewel = (int)param["mAddJewel"];
            data.Once = (int)param["mOnce"];
            data.Open = (int)param["mOpen"];
            Vector2 offset = Vector2.zero;
            // float.Parse reads the text using the current culture's number format.
            offset.x = float.Parse(param["mOffsetX"].ToString());
            offset.y = float.Parse(param["mOffsetY"].ToString());
            data.Offset = offset;
            data.Degree = (int)param["mDegree"];
            data.Next = param["mNext"].ToString();
			
			// A repeated mDataKey across rows, or a second Load, makes Add throw
			// ArgumentException.
			dataList.Add(data.DataKey, data);
		}
	}
	
	public static Dictionary<string, TutorialData> dataList 	= new Dictionary<string, TutorialData>();
	
	/// <summary>
	/// The scan checks every entry until it finds a match. If several entries share an Id, the one
	/// returned depends on the dictionary's enumeration order.
	/// </summary>
	public static TutorialData GetData(int id) {
		TutorialData ret = null;
		foreach(TutorialData data in dataList.Values) {
			if(data.Id == id) {
				ret = data;
				break;
			}			
		}
		return ret;
	}
	
	public static TutorialData GetData(string key) {
		if(dataList.ContainsKey(key)) {
			return dataList[key];
		}
		return null;
	}
}
