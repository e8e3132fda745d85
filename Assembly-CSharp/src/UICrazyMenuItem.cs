/*
 * Shows one row of a tower's crazy menu items in a scroll list and reports how many are obtained.
 * Setup stores the row index, tower data, menu controller and scroll list, then UpdateCrazyMenu
 * reads saved battle results to tint and count each item icon. Tapping an icon runs TapCrazyMenu,
 * and both paths go through SelectCrazyMenu, which hides names not yet known and hands the result
 * to the controller.
 */
using UnityEngine;
using System.Collections;

public class UICrazyMenuItem : MonoBehaviour {
	public SpriteText missionName;
	public tk2dSprite[] cmList = new tk2dSprite[RivalTowerData.cm_num];
	public UICustomButton[] btnList = new UICustomButton[RivalTowerData.cm_num];
	public AudioClip seButton;
	
	private RivalTowerData missionData;
	private UICmListMenuController ctrl;
	private UIScrollList uiScrollList;
	private int mIndex;
	/// <summary>
	/// Filled per slot by UpdateCrazyMenu and read by SelectCrazyMenu, so a slot can only be
	/// selected after the update has run for it.
	/// </summary>
	private bool[] isGet = new bool[RivalTowerData.cm_num];
	private int[] floors = new int[RivalTowerData.cm_num];
	
	private void Awake() {
		// Runs before Setup, so the scroll list is still unset here; UpdateCrazyMenu wires each
		// shown slot again once the list is known.
		SetupButton("TapCrazyMenu");
	}
	
	private void SetupButton(string coroutine) {
		int i = 0;
		foreach(UICustomButton button in btnList) {
			if(button != null) {
				button.CustomSetup(i, this, coroutine);
				button.CustomSetScrollList(uiScrollList);
			}
			i++;
		}
	}
	
	private void SetupButton(int index, string coroutine) {
		UICustomButton button = btnList[index];
		if(button != null) {
			button.CustomSetup(index, this, coroutine);
			button.CustomSetScrollList(uiScrollList);
		}
	}
	
	public int Setup(int index, RivalTowerData data, UICmListMenuController _ctrl
		, UIScrollList _uiScrollList) {
		if(data == null) {
			Debug.LogWarning("Missing RivalTowerData");
			return 0;
		}
		mIndex = index;
		ctrl = _ctrl;
		uiScrollList = _uiScrollList;
		missionData = data;
		return UpdateCrazyMenu();
	}

	public int UpdateCrazyMenu() {
		if(missionData == null) {
			return 0;
		}
		int getNum = 0;
		
		BattleScoreData scoreData = CrazyTowerDatabaseHelper.Instance.SelectBattleInfo(missionData.TowerId);
		
		// The tower name stays hidden until it has been won at least once.
		if(scoreData != null) {
			if(scoreData.Win > 0) {
				missionName.Text = missionData.GetName();
			}
			else {
				missionName.Text = "??????";
			}
			
			//Get CM List
			int crazyMenuNum = scoreData.CrazyMenuNum;
			
			for(int i = 0; i < crazyMenuNum; i++) {
				tk2dSprite sprite = cmList[i];
				
				if(sprite != null) {
					sprite.spriteId = sprite.GetSpriteIdByName(missionData.cmNameEn[i]);
					SetupButton(i, "TapCrazyMenu");
					
					Color col = Color.white;
					
					isGet[i] = (scoreData.getCrazyMenu(i) != 0)? true : false;
					int floor = FloorManager.SearchCrazyMenu(missionData.cmNameEn[i]);
					// Obtained and on a floor gives full white, only one of the two gives half
					// alpha, and neither gives black. For example, obtained with floor 0 takes the
					// second branch: alpha 0.5 and getNum rises by one. Only the black case is
					// left out of the count.
					if(isGet[i] && floor > 0) {
						getNum++;
					}
					else if(isGet[i]) {
						col.a = 0.5f;
						getNum++;
					}
					else if(floor > 0) {
						col.a = 0.5f;
						getNum++;
					}
					else {
						col = Color.black;
					}
					
					sprite.color = col;
					
					// Kept so SelectCrazyMenu can later decide whether to reveal the shop.
					floors[i] = floor;
					
					if(ctrl.Floor == floor) {
						SelectCrazyMenu(i, sprite.transform);
					}
				}
			}
		}
		
		// With no floor chosen, the first row selects its first item; this runs after the loop, so
		// it replaces any selection made there.
		if(ctrl.Floor == 0 && mIndex == 0) {
			SelectCrazyMenu(0, cmList[0].transform);
		}
		
		return getNum;
	}
	
	private IEnumerator TapCrazyMenu(int index) {
		if(missionData != null) {
		    SelectCrazyMenu(index, cmList[index].transform);
			BriterenSoundManager.playSe(seButton);
		}
		yield return null;
	}
	
	private void SelectCrazyMenu(int index, Transform trans) {
		ItemData crazyMenu = ShopLibrary.GetCrazyMenu(missionData.cmNameEn[index]);
		ShopData shop = ShopLibrary.GetData(crazyMenu.ShopId);
		
		string itemName = "?????";
		
		// The item name is revealed only once obtained, and the shop name and industry color only
		// once it is on a floor; otherwise question marks and white are sent.
		if(isGet[index]) {
			itemName = crazyMenu.GetName();
		}
		
		string shopName = "?????";
		Color col = Color.white;
		if(floors[index] > 0) {
			shopName = shop.GetName();
			col = shop.IndustryColor;
		}
		
		// mIndex tells the controller which row the selection came from.
		ctrl.SetupSelectCrazyMenu(mIndex, itemName, shopName, col, trans);
	}
}
