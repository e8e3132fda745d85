/*
 * Loads rival tower rows from the "RivalTowerTable" data table into a shared static sorted
 * dictionary keyed by numeric id, and serves static lookups over it. Load must run before any
 * lookup, because every query reads only dataList, which Load never clears, so a second Load
 * throws on the first repeated id. Lookups scan values in ascending id order and return the first
 * match or null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RivalTowerLibrary : MonoBehaviour {

    public static SortedDictionary<int, RivalTowerData> dataList = new SortedDictionary<int, RivalTowerData>();

    public void Load() {
        Hashtable table = BriterenDataTableManager.Instance.GetTable("RivalTowerTable");

        //データを一括で読み込んでいる
        foreach (string key in table.Keys) {

            Hashtable row = BriterenDataTableManager.Instance.GetTableFromID("RivalTowerTable", key);
            RivalTowerData data = new RivalTowerData();

            // The table key becomes the dictionary key, so a non-numeric key throws
            // FormatException here.
            data.uid = int.Parse(key);
           
            //名前
            data.nameJp = row["mTextJ"].ToString();
            data.nameEn = row["mTextE"].ToString();

            for (int i = 0; i < RivalTowerData.cm_num; i++) {
                data.cmNameJp[i] = row["CM" + (i + 1) + "J"].ToString();
                data.cmNameEn[i] = row["CM" + (i + 1) + "E"].ToString();
                // These casts unbox, so each cell must hold a boxed int or an InvalidCastException
                // is thrown.
                data.cmRate[i] = (int)row["mCM" + (i + 1)];
            }

            //お宝
            data.treasureNameJp = row["mLoverID"].ToString();
            // Both treasure names take the same mLoverID cell, which is what
            // GetDataForTreasureName compares against.
            data.treasureNameEn = row["mLoverID"].ToString();

            //レベル
            data.Level = (int)row["mLevel"];
            data.crazy = (int)row["mStrength"];

            //時刻
            string timeText = row["mTime"].ToString();
            // mTime must be "h:m:s": "01:30:05" gives hour 1, minute 30, second 5, and fewer than
            // three parts throws IndexOutOfRangeException.
            string[] timeParts = timeText.Split(':');
            data.hour = int.Parse(timeParts[0]);
            data.minute = int.Parse(timeParts[1]);
            data.second = int.Parse(timeParts[2]);

            //初期コイン、ゲーム終了コイン、コイン獲得率、お宝獲得率
            data.first_coin = (int)row["mFirstCoin"];
            data.coin = (int)row["mScondCoin"];
            data.coin_rate = (int)row["mCoinChances"];
            data.TreasureRate = (int)row["mLoverRatio"];            
            //リストへの登録
            dataList.Add(data.uid, data);
            
        }
    }

    public static int Count {
        get { return dataList.Count; }
    }

    public static RivalTowerData GetData(int id) {
        RivalTowerData result = null;
        // A missing id returns null rather than throwing.
        foreach (RivalTowerData data in dataList.Values) {
            if (data.uid == id) {
                result = data;
                break;
            }
        }
        return result;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetData(string name) {
        RivalTowerData result = null;
        foreach (RivalTowerData data in dataList.Values) {
            // The comparison ignores case, so "tower" matches "Tower".
            if (string.Compare(data.nameEn, name, true) == 0) {
                result = data;
                break;
            }
        }
        return result;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetDataForTreasureName(string treasureName)
    {
        RivalTowerData result = null;
        foreach (RivalTowerData data in dataList.Values)
        {
            if (data != null && string.Compare(data.treasureNameEn, treasureName, true) == 0)
            {
                result = data;
                break;
            }
        }
        return result;
    }

    //注※　GDEに言語対応がない場合は英語を引数に入れて問い合わせる
    public static RivalTowerData GetDataForCrazyMenuName(string cmName, ref int index)
    {
        RivalTowerData result = null;
        foreach (RivalTowerData data in dataList.Values)
        {
            // The index is written only on a match and keeps the caller's value otherwise.
            for (int i = 0; i < RivalTowerData.cm_num; i++) {
                if (string.Compare(data.cmNameEn[i], cmName, true) == 0)
                {
                    result = data;
                    index = i;
                    break;
                }
            }
            // The inner break leaves only the slot loop, so this stops the outer scan.
            if (result != null) { break; }
        }
        return result;
    }

    public static int GetTotalCrazyMenuNum() 
    {
        // For example, 5 towers with cm_num 3 gives 15.
        return dataList.Count * RivalTowerData.cm_num;
    }
 
}
