/*
 * Sells the next slot level for jewels in the same way as the elevator menu: Init fills the shared
 * buy panel, CheckBuySlot asks through the popup, and its Next button calls BuySlot to charge and
 * upgrade.
 */
using UnityEngine;

public class UISlotMenuController : UISubController {
	public UIEntransMenu menu;
	public int[] prices = { 25, 100 };
	public AudioClip seButton;
	public AudioClip seUpgrade;
	private ApplicationData myAppData;
	public GameObject[] miscsObject;
	
	public override void Init() {
		if(myAppData == null) {
			myAppData = ApplicationDataManager.AppData;
		}
		
		int price = 0;
		string spriteName = string.Empty;
		bool isHidden = myAppData.IsSlotMaxLevel();
		if(!isHidden) {
			// Unlike the elevator, the sprite uses the current level: level 1 costs 25 and shows
			// "slotline1", level 2 costs 100 and shows "slotline2".
			price = prices[myAppData.SlotLevel - 1];
			spriteName = string.Format("slotline{0:D}", myAppData.SlotLevel);
		}
		
		menu.SetupButton(this, "CheckBuySlot");
		menu.Setup(price, spriteName, isHidden);
		
		// When GetLanguage returns false, the extra objects are switched off.
		if(!LibraryManager.Instance.GetLanguage()) {
			foreach(GameObject go in miscsObject) {
				if(go != null) {
					go.active = false;
				}
			}
		}
	}
	
	public void CheckBuySlot() {
		BriterenSoundManager.playSe(seButton);
		int slotLevel = myAppData.SlotLevel - 1;
		// Levels past the last price entry stop here without a popup.
		if(slotLevel >= prices.Length) {
			return;
		}
		int jewel = prices[slotLevel];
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
	
	private void BuySlot() {
		int slotLevel = myAppData.SlotLevel - 1;
		if(slotLevel >= prices.Length) {
			return;
		}
		int jewel = prices[slotLevel];
		// Jewels are taken and the level raised only when IsSubJewel passes; then the menu ends.
		if(myAppData.IsSubJewel(jewel)) {
			myAppData.AddJewel(-jewel, 20, true);
			myAppData.UpgradeSlot();
			UIController.Instance.EndMenu(-1);
			BriterenSoundManager.playSe(seUpgrade);
		}
		else {
			popup = UIController.InsufficientJewel(2, this);
		}
	}
	
	protected override void TapPopUpNextButton() {
		popup.Hide(true);
		// No 0 is the confirmation set in CheckBuySlot; any other popup's Next opens the jewel
		// shop.
		if(popup.No == 0) {
			BuySlot();
		}
		else {
			UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
		}
	}
	
}
