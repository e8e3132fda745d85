/*
 * Holds one flat record of counters, ids and timestamps. OID is its only property; every other
 * member is a public field with no logic, so the code that fills or stores it decides what the
 * values mean. Most spending groups come as a two-element int array followed by a scalar pair
 * ending in C and F. The class never copies between the array and the pair, so a writer must set
 * both forms if both are read. Fields without initializers start at 0, null or DateTime.MinValue.
 */
using System;
namespace GameTables
{
	public class AnalyticEntity
	{
		/// <summary>
		/// The constructor does nothing, but the field initializers run first, so each new instance
		/// already holds zero-filled arrays for the groups that declare one.
		/// </summary>
		public AnalyticEntity()
		{
		}

		public int OID { get; set; }

		// Data
		public int[] jewels = new int[2];	// ジュエル消費
		public int jewelsC;
		public int jewelsF;
		public int jewel_buy_cat0;	// ジュエル購入
		public int jewel_buy_cat1;
		public int jewel_buy_cat2;
		public int jewel_buy_cat3;
		public int jewel_buy_cat4;
		public int[] jewel_exchange_cat0 = new int[2];	// ジュエルに両替
		public int jewel_exchange_cat0C;
		public int jewel_exchange_cat0F;
		/// <summary>
		/// Each exchange category has a separate _count field next to its amounts, and categories 0
		/// to 4 repeat this same four-field shape.
		/// </summary>
		public int jewel_exchange_cat0_count;
		public int[] jewel_exchange_cat1 = new int[2];
		public int jewel_exchange_cat1C;
		public int jewel_exchange_cat1F;
		public int jewel_exchange_cat1_count;
		public int[] jewel_exchange_cat2 = new int[2];
		public int jewel_exchange_cat2C;
		public int jewel_exchange_cat2F;
		public int jewel_exchange_cat2_count;
		public int[] jewel_exchange_cat3 = new int[2];
		public int jewel_exchange_cat3C;
		public int jewel_exchange_cat3F;
		public int jewel_exchange_cat3_count;
		public int[] jewel_exchange_cat4 = new int[2];
		public int jewel_exchange_cat4C;
		public int jewel_exchange_cat4F;
		public int jewel_exchange_cat4_count;
		public int[] jewel_hunt_item0 = new int[2];	// ジュエルを消費してハントする
		public int jewel_hunt_item0C;
		public int jewel_hunt_item0F;
		public int[] jewel_hunt_item1 = new int[2];
		public int jewel_hunt_item1C;
		public int jewel_hunt_item1F;
		public int[] jewel_hunt_item2 = new int[2];
		public int jewel_hunt_item2C;
		public int jewel_hunt_item2F;
		public int[] jewel_hunt_item3 = new int[2];
		public int jewel_hunt_item3C;
		public int jewel_hunt_item3F;
		public int[] jewel_hunt_item4 = new int[2];
		public int jewel_hunt_item4C;
		public int jewel_hunt_item4F;
		public int[] jewel_hunting_continue = new int[2];	// ハンティングを続けるボタンを押して、ジュエル消費し、更にハントを続ける
		public int jewel_hunting_continueC;
		public int jewel_hunting_continueF;
		public int[] jewel_random_tenant = new int[2];	// ジュエル消費してランダム入居ボタン
		public int jewel_random_tenantC;
		public int jewel_random_tenantF;
		public int[] jewel_twitter_tenant = new int[2];	// ジュエル消費してツイッター入居ボタン
		public int jewel_twitter_tenantC;
		public int jewel_twitter_tenantF;
		public int[] jewel_facebook_tenant = new int[2];	// ジュエル消費してFB入居ボタン
		public int jewel_facebook_tenantC;
		public int jewel_facebook_tenantF;
		public int[] jewel_construction = new int[2];	// 建設ボタンを押してジュエル消費
		public int jewel_constructionC;
		public int jewel_constructionF;
		public int count_construction;	// 建設したジュエル物件の数
		public int[] jewel_instant_stock = new int[2];	// 即建設
		public int jewel_instant_stockC;
		public int jewel_instant_stockF;
		public int count_instant_stock;	// 建設したジュエル物件の数
		public int[] jewel_sell_out = new int[2];	// 売却したボタン
		public int jewel_sell_outC;
		public int jewel_sell_outF;
		public int count_sell_out;
		public int[] jewel_floor_upgrade = new int[2];	// フロア改造ボタンを押してジュエル消費
		public int jewel_floor_upgradeC;
		public int jewel_floor_upgradeF;
		public int count_floor_upgrade;	// フロア改造をしたジュエル物件の数
		public int[] doping_floor = new int[2]; //ジュエル消費してドーピング開始を押下　単独
		public int doping_floorC;
		public int doping_floorF;
		public int[] doping_all = new int[2]; //ジュエル消費してドーピング開始を押下　ALL
		public int doping_allC;
		public int doping_allF;
		public int level_elv;	// アップグレード　エレベータ
		public int[] jewel_elv = new int[2];
		public int jewel_elvC;
		public int jewel_elvF;
		public int level_slot;	// アップグレード　スロット
		public int[] jewel_slot = new int[2];
		public int jewel_slotC;
		public int jewel_slotF;
		/// <summary>
		/// Unlike the groups around it, floor moves have only the C and F scalars and no
		/// two-element array.
		/// </summary>
		public int jewel_floorMoveC;	// 移動ボタンを押してジュエルを消費
		public int jewel_floorMoveF;
		public int slot_played; // スロットプレー回数
		/// <summary>
		/// Eight elements match the scalars visited_vip_num0 to visited_vip_num7 below, so any
		/// index outside 0 to 7 throws IndexOutOfRangeException.
		/// </summary>
		public int[] visited_vip_num = new int[8]; // 訪問したVIPルーム
		public int visited_vip_num0;
		public int visited_vip_num1;
		public int visited_vip_num2;
		public int visited_vip_num3;
		public int visited_vip_num4;
		public int visited_vip_num5;
		public int visited_vip_num6;
		public int visited_vip_num7;
		public int accident_resolved; // アクシデント解消回数
		public int floor_deleted; // フロア削除回数
		/// <summary>
		/// This array has no initializer and stays null until something assigns it, as do
		/// outfit_ids and jewel_outfit below.
		/// </summary>
		public string[] hunting_ids;
		public string hunting_id0;
		public string hunting_id1;
		public string hunting_id2;
		public string hunting_id3;
		public string hunting_id4;
		/// <summary>
		/// This is an int array, while hunting_wins0 and hunting_wins1 are strings, so moving
		/// values between the two forms needs a conversion.
		/// </summary>
		public int[] hunting_wins;
		public string hunting_wins0;
		public string hunting_wins1;
		public string[] outfit_ids;
		public string outfit_ids0;
		public string outfit_ids1;
		public string outfit_ids2;
		public string outfit_ids3;
		public string outfit_ids4;
		public int[] jewel_outfit;
		public int jewel_outfitC;
		public int jewel_outfitF;
		public int count_friend_facebook; // FacebookでHotちゃんをフォロー
		public int count_friend_twitter; // TwitterでHotちゃんをフォロー
		public int count_friend_tower_code; // ユーザー間でコードを交換した回数
		
		// Extra
		public int extra_01i;
		public int extra_02i;
		public int extra_03i;
		public int extra_04i;
		public int extra_05i;
		public string extra_01s;
		public string extra_02s;
		public string extra_03s;
		public DateTime update_time;
		public DateTime extra_time1;
		public DateTime extra_time2;
		public DateTime extra_time3;
		public DateTime extra_time4;
		public DateTime extra_time5;
	}
}
