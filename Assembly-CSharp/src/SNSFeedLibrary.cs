/*
 * Loads each row of "SNSFeedTable" into the static dataList, keyed by the row key. GetTextAndJewel
 * then reads that cache, so Load must run first. A lookup picks the J or E title and message by
 * the language flag and returns the row's jewel count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SNSFeedLibrary : MonoBehaviour
{
	public SNSFeedLibrary()
	{
		
	}
	
	
	public void Load() {
		
		var table		= BriterenDataTableManager.Instance.GetTable("SNSFeedTable"); 
		// When the table is missing, nothing is loaded and dataList keeps whatever it already
		// held.
		if(table == null){
			return;
		}
		foreach(string key in table.Keys) {
			Hashtable row	= BriterenDataTableManager.Instance.GetTableFromID("SNSFeedTable",key);
		
			SNSFeedData		data  = new SNSFeedData();
			data.titleJ	= row["mTitleJ"].ToString();
			data.titleE	= row["mTitleE"].ToString();
			
			data.msgJ	= row["mTextJ"].ToString();
			data.msgE	= row["mTextE"].ToString();
			// int.Parse throws if the mJewel text is not an integer, which stops the loop; rows
			// handled before it stay stored.
			data.jewel = int.Parse(row["mJewel"].ToString());
			// dataList is static, so a second Load on any instance replaces the entries it holds.
			dataList[key] = data;
		}
	}
	
		
	public class SNSFeedData {
		public string titleJ;
		public string titleE;
		public string msgJ;
		public string msgE;
		public int jewel;
	}
	
	public static Dictionary<string, SNSFeedData> dataList 	= new Dictionary<string, SNSFeedData>();
		
	/// <summary>
	/// For an unknown id, title and msg are left as the caller passed them and 0 is returned, the
	/// same result as a row whose jewel is 0.
	/// </summary>
	public static int GetTextAndJewel(string idValue, ref string title, ref string msg) {
		int ret = 0;
		if(dataList.ContainsKey(idValue)) {
			// A true result selects the J fields; false selects the E fields.
			if(LibraryManager.self.GetLanguage()) {
				title = dataList[idValue].titleJ;
				msg = dataList[idValue].msgJ;
			}
			else {
				title = dataList[idValue].titleE;
				msg = dataList[idValue].msgE;
			}
			
			ret = dataList[idValue].jewel;
		}
		
		return ret;
	}

}
