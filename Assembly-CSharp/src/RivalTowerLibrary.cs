using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static registry of rival tower rows keyed by uid; SortedDictionary keeps iteration in ascending
/// uid order, so every lookup returns the lowest uid that matches.
/// </summary>
public class RivalTowerLibrary : MonoBehaviour {

    public static SortedDictionary<int, RivalTowerData> dataList = new SortedDictionary<int, RivalTowerData>();

    public void Load() {
        Hashtable gdeTable = BriterenDataTableManager.Instance.GetTable("RivalTowerTable");

        //データを一括で読み込んでいる
        foreach (string key in gdeTable.Keys) {

            Hashtable temp = BriterenDataTableManager.Instance.GetTableFromID("RivalTowerTable", key);
            RivalTowerData data = new RivalTowerData();

            // Table keys must be integer strings; a non-numeric key makes int.Parse throw and
            // stops the load partway.
            data.uid = int.Parse(key);
           
            //名前
            data.nameJp = temp["mTextJ"].ToString();
            data.nameEn = temp["mTextE"].ToString();

            // Each row has exactly four menu items, columns CM1..CM4 with J/E suffixes and rates
            // mCM1..mCM4.
            for (int i = 0; i < 4; i++) {
                data.cmNameJp[i] = temp["CM" + (i + 1) + "J"].ToString();
                data.cmNameEn[i] = temp["CM" + (i + 1) + "E"].ToString();
                data.cmRate[i] = (int)temp["mCM" + (i + 1)];
            }

            //お宝
            data.treasureNameJp = temp["mLoverID"].ToString();
            data.treasureNameEn = temp["mLoverID"].ToString();

            //レベル
            data.Level = (int)temp["mLevel"];
            data.crazy = (int)temp["mStrength"];

            //時刻
            string str = temp["mTime"].ToString();
            // mTime must be "h:m:s"; fewer than three parts throws, and extra parts are ignored,
            // e.g. "1:30:00" gives 1, 30, 0.
            string[] stmp = str.Split(':');
            data.hour = int.Parse(stmp[0]);
            data.minute = int.Parse(stmp[1]);
            data.second = int.Parse(stmp[2]);

            //初期コイン、ゲーム終了コイン、コイン獲得率、お宝獲得率
            data.first_coin = (int)temp["mFirstCoin"];
            data.coin = (int)temp["mScondCoin"];
            data.coin_rate = (int)temp["mCoinChances"];
            data.TreasureRate = (int)temp["mLoverRatio"];            
            //リストへの登録
            dataList.Add(data.uid, data);
            
        }
    }

    public static int Count {
        get { return dataList.Count; }
    }

    public static RivalTowerData GetData(int id) {
        RivalTowerData tmp = null;
        foreach (RivalTowerData data in dataList.Values) {
            if (data.uid == id) {
                tmp = data;
                break;
            }
        }
        return tmp;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetData(string name) {
        RivalTowerData tmp = null;
        foreach (RivalTowerData data in dataList.Values) {
            // The name match uses the English name and ignores case; no match returns null.
            if (string.Compare(data.nameEn, name, true) == 0) {
                tmp = data;
                break;
            }
        }
        return tmp;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetDataForTreasureName(string tresureName)
    {
        RivalTowerData tmp = null;
        foreach (RivalTowerData data in dataList.Values)
        {
            if (data != null && string.Compare(data.treasureNameEn, tresureName, true) == 0)
            {
                tmp = data;
                break;
            }
        }
        return tmp;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetDataForCrazyMenuName(string cmName, ref int index)
    {
        RivalTowerData tmp = null;
        foreach (RivalTowerData data in dataList.Values)
        {
            // index is written only on a match, so the caller's value is left unchanged when null
            // is returned.
            for (int i = 0; i < 4; i++) {
                if (string.Compare(data.cmNameEn[i], cmName, true) == 0)
                {
                    tmp = data;
                    index = i;
                    break;
                }
            }
            if (tmp != null) { break; }
        }
        return tmp;
    }

    public static int GetTotalCrazyMenuNum() 
    {
        // Assumes four menu items per tower, e.g. 5 towers give 20.
        return dataList.Count * 4;
    }
 
}
