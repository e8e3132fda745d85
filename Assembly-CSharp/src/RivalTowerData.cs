using System;
using UnityEngine;

// ライバルタワーデータ
public class RivalTowerData
{
    // クレイジーメニュー数
    public static readonly int cm_num = 4;

    public int uid;			// ID
	public string nameJp;		// タワー名前(日本語)
	public string nameEn;		// タワー名前(英語)
	public string treasureNameJp;		// お宝名前(日本語)
	public string treasureNameEn;		// お宝名前(英語)
    private int lv;				// レベル
	public int crazy;			// 使用クレイジー
	public int hour;			// 奪取可能時間(時)
	public int minute;			// 奪取可能時間(分)
	public int second;			// 奪取可能時間(秒)
	public int first_coin;		// 初回獲得コイン
	public int coin;			// コイン(1日)
	public int coin_rate;		// コイン獲得倍率
	public bool isRare;			// レアタワー
    private int treasureRate;   // お宝確率
    
	// クレイジメニュー情報
	public string[] cmNameJp = new string[cm_num];		// クレイジメニュー名(日本語)
	public string[] cmNameEn = new string[cm_num];		// クレイジメニュー名(英語)
	public int[] cmRate = new int[cm_num];				// クレイジメニューの確率(%)


    // ID
    public int TowerId
    {
        get { return uid; }
    }
    // レベル
    public int Level
    {
        set { lv = value; }
        get { return lv; }
    }
    // お宝確率
    public int TreasureRate
    {
        set { treasureRate = value; }
        get { return treasureRate; }
    }

	// タワー名前
	public string GetName()
	{
		if( LibraryManager.self.GetLanguage() == true )
		{
			return nameJp;
		}
		else
		{
			return nameEn;
		}
	}

	// 画像名作成
	public string GetImageName()
	{
		// Pads the id to two digits: uid 7 gives "rival07", uid 123 gives "rival123".
		return string.Format("rival{0:D2}", uid);
	}

	// お宝名前
	public string GetTreasureName()
	{
		if( LibraryManager.self.GetLanguage() == true )
		{
			return treasureNameJp;
		}
		else
		{
			return treasureNameEn;
		}
	}

	// 画像名作成
	public string GetTreasureImageName()
	{
		// The English treasure name doubles as the image name, so renaming it changes which image
		// loads.
		return treasureNameEn;
	}

	// 成功確率
	// total_crazy : 合計クレイジ数
	// bonus       : 強化ボーナス
	public float GetSuccessRate(int total_crazy, int bonus)
	{
		// Worked example: total_crazy 50, bonus 20, crazy 40 gives 50 * 1.2 / 40 = 1.5, so the rate
		// is not capped at 1. A crazy of zero yields infinity or NaN rather than an exception.
		float rate = total_crazy * (1.0f + bonus / 100.0f) / crazy;
		return rate;
	}

	// 消費クレイジ数を取得
	public int GetUseCrazy()
	{
		// Scales crazy by a random factor between 0.8 and 1.2, then truncates toward zero: crazy
		// 10 gives values from 8 up to about 12.
		int useCrazy = (int)(crazy * UnityEngine.Random.Range(0.8f,1.2f));
		Debug.Log("UseCrazy: "+useCrazy); 
		return useCrazy;
	}

	// クレイジメニュー名前
	public string GetCrazyMenuName(int index)
	{
		// Out-of-range indexes return an empty string instead of throwing, so callers can probe
		// all slots safely.
		if( index < 0 || index >= cm_num )
		{
			return string.Empty;
		}

		if( LibraryManager.self.GetLanguage() == true )
		{
			return cmNameJp[index];
		}
		else
		{
			return cmNameEn[index];
		}
	}

	// クレイジメニュー画像名前
	public string GetCrazyMenuImageName(int index)
	{
		if( index < 0 || index >= cm_num )
		{
			return string.Empty;
		}

		return cmNameEn[index];
	}

}
