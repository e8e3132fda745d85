/*
 * Turns each "VIPDataTable" row into an AvatarData in the static dataList. The row key serves as
 * both the avatar id and the last-name id. Each entry gets part ids, decoration and weapon ids,
 * per-industry values, a maximum, and a skin colour. GetData returns the cached entry, or null for
 * an unknown id, so Load must run before lookups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VIPLibrary : MonoBehaviour
{
	public VIPLibrary()
	{
		
	}	
	
	public void Load() {
		var table		= BriterenDataTableManager.Instance.GetTable("VIPDataTable"); 
		foreach(string key in table.Keys) {
			Hashtable	param			= BriterenDataTableManager.Instance.GetTableFromID("VIPDataTable",key);;
			AvatarData	data			= new AvatarData();
			data.AvatarId				= key;
			data.AvatarNameJ 			= param["mTextJ"].ToString();
			data.AvatarNameE 			= param["mTextE"].ToString();
			data.HeadId					= param["mHead"].ToString();
            // These (int) casts unbox directly, so each cell must hold a boxed int; any other type
            // throws InvalidCastException.
            data.Gender = (int)param["mSex"];
			data.BodyId					= param["mBody"].ToString();
			data.BodyId2				= param["mBody2"].ToString();
			data.LeftArmId				= param["mArmL"].ToString();
			data.LeftArmId2				= param["mArmL2"].ToString();
			data.RightArmId				= param["mArmR"].ToString();
			data.RightArmId2			= param["mArmR2"].ToString();
			data.LeftLegId				= param["mLegL"].ToString();
			data.LeftLegId2				= param["mLegL2"].ToString();
			data.RightLegId				= param["mLegR"].ToString();
			data.RightLegId2			= param["mLegR2"].ToString();
			data.DecoH					= param["mDecoH"].ToString();
			data.DecoB					= param["mDecoB"].ToString();
			data.WeaponL				= param["mWeaponL"].ToString();
			data.WeaponR				= param["mWeaponR"].ToString();
            data.Food = (int)param["mFood"];
            data.Entertainment = (int)param["mEnter"];
            data.Service = (int)param["mService"];
            data.Retail = (int)param["mRetail"];
            data.MaxCraziness = (int)param["mCrazy"];
			// The name ids reuse the row key for the last name and leave the first name empty.
			data.LastNameId				= key;
			data.FirstNameId			= string.Empty;
            // byte.Parse throws for text outside 0 to 255 or for non-numeric text. Alpha is fixed
            // at 255, so the colour is fully opaque.
            Color32 skin = new Color32(byte.Parse(param["mR"].ToString()), byte.Parse(param["mG"].ToString()), byte.Parse(param["mB"].ToString()), 255);
			data.SkinColor				= skin;
            data.IsBody2SkinColor = (int)param["mSkin"];
			// dataList is static, so loading twice replaces the entries it holds.
			dataList[key] = data;
		}
	}
	
	public static Dictionary<string, AvatarData> dataList 	= new Dictionary<string, AvatarData>();
		
	/// <summary>
	/// Returns the shared cached instance, so changes a caller makes to it are seen by every later
	/// lookup.
	/// </summary>
	public static AvatarData GetData(string avatarId) {
		if(dataList.ContainsKey(avatarId)) {
			return dataList[avatarId];
		}
		return null;
	}

}
