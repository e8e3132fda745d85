/*
 * Sells the next elevator level for jewels. Init shows the price and next level's sprite, or the
 * max-level state; the buy button runs CheckBuyElv, which asks through the popup, and its Next
 * button calls BuyElv to charge and upgrade.
 */
using UnityEngine;

public class UIElvMenuController : UISubController {
	public UIEntransMenu menu;
	public int[] prices = { 25, 100, 200 };
	public AudioClip seButton;
	public AudioClip seUpgrade;
	private ApplicationData myAppData;
	
	public override void Init() {
		if(myAppData == null) {
			myAppData = ApplicationDataManager.AppData;
		}
		
		int price = 0;
		string spriteName = string.Empty;
		bool isHidden = myAppData.IsElvMaxLevel();
		if(!isHidden) {
			// Price and sprite follow the current level: level 1 costs prices[0] = 25 and shows
			// "elv2"; level 3 costs 200 and shows "elv4".
			price = prices[myAppData.ElvLevel - 1];
			spriteName = string.Format("elv{0:D}", myAppData.ElvLevel + 1);
		}
		
		menu.SetupButton(this, "CheckBuyElv");
		menu.Setup(price, spriteName, isHidden);
	}
	
	public void CheckBuyElv() {
		BriterenSoundManager.playSe(seButton);
		int elvLevel = myAppData.ElvLevel - 1;
		// Levels past the last price entry stop here without a popup.
		if(elvLevel >= prices.Length) {
			return;
		}
		int jewel = prices[elvLevel];
		PopUpData data = PopUpLibrary.GetData("UseJewel");
		if(data == null) {
			return;
		}
		
		string title = LanguageLibrary.GetText(data.Title);
		string message = string.Format(LanguageLibrary.GetText(data.Text), jewel);
        popup.Setup(title, message, data.Icon, this, true);
		popup.No = 0;
		popup.Hide(false);
	}
	
	private void BuyElv() {
		int elvLevel = myAppData.ElvLevel - 1;
		if(elvLevel >= prices.Length) {
			return;
		}
		int jewel = prices[elvLevel];
		if(myAppData.IsSubJewel(jewel)) {
			myAppData.AddJewel(-jewel, 10, true);
			myAppData.UpgradeElv();
			// エレベーターの形態変更
		    ElevatorController.Instance.UpgradeElevator(myAppData.ElvLevel);
			UIController.Instance.EndMenu(-1);
			BriterenSoundManager.playSe(seUpgrade);
		}
		else {
			popup = UIController.InsufficientJewel(2, this);
		}
	}
	
	protected override void TapPopUpNextButton() {
		popup.Hide(true);
		// No 0 is the confirmation set in CheckBuyElv; any other popup's Next opens the jewel
		// shop.
		if(popup.No == 0) {
			BuyElv();
		}
		else {
			UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
		}
	}
}
