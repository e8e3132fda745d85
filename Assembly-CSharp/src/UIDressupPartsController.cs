/*
 * Lets the player try on and buy avatar parts of one type. Init reads the type and avatar id from
 * UIController, shows a preview and fills the scroll list with one UIPartsItem per sellable part;
 * each item then starts Fitting or Buying here by list index. Fitting puts the part on the preview
 * and remembers it in partsData, while Buying asks for confirmation through the popup and fits the
 * part after a successful purchase. Close copies the preview back to the real avatar, saves it
 * with the chosen part and clears the list.
 */
using UnityEngine;
using System.Collections;

public class UIDressupPartsController : UISubController {
	/// <summary>
	/// Read from UIController.CurrentID in Init; 1 head, 2 body, 3 and 4 equipment, as the switch
	/// in Fitting expects.
	/// </summary>
	private int partsType;
	public UIButton button;
	public UIAvatar uiAvatar;
	public SpriteText avatarName;
	public UIScrollList partsList;
	public AudioClip seFitting;
	public AudioClip seButton;
	
	private AvatarController srcAvatar;
	private AvatarData srcAvatarData;
	/// <summary>
	/// Last part fitted or offered for sale; Close saves it, and a cancelled purchase clears it.
	/// </summary>
	private AvatarPartsData partsData;
	
	public override void Init() {
		partsType = UIController.Instance.CurrentID;
		string avatarId = UIController.Instance.AvatarId;
		srcAvatar = AvatarManager.GetAvatarController(avatarId);
		srcAvatarData = AvatarManager.GetAvatarData(avatarId);
		
		avatarName.Text = srcAvatarData.AvatarName;
		
		if(uiAvatar != null) {
			uiAvatar.Setting(avatarId, "wait");
		}
		
		// The list is only built when empty; Close clears it, so reopening builds it again.
		if(partsList.Count <= 0) {
			int partsNum = AvatarPartsManager.Instance.GetPartsNum(partsType);
		
			int no = 0;
			// The bound is inclusive, so indices 0 to partsNum are tried; null parts and those
			// with a negative price are skipped.
			for(int i = 0; i <= partsNum; i++) {
				
				AvatarPartsData data = AvatarPartsManager.Instance.GetAvatarPartsData(i, partsType);
				
				if(data != null && data.Price >= 0) {
					GameObject obj = Instantiate(Resources.Load("UIRes/PartsItem")) as GameObject;
					UIPartsItem partsItem = obj.GetComponent<UIPartsItem>();
					partsItem.Setup(no, data.Id, this, srcAvatar);
				
					partsList.AddItem(obj);
					// no counts only added items, so it equals the item's position in the list,
					// which Fitting and Buying later pass to SetSelectedItem.
					no++;
				}
			}
		}
		
		if(button != null) {
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "DecideButton";
			button.Text = LanguageLibrary.GetText("Decide");
		}
	}
	
	public override void Close() {
		// The preview is copied back before it is deleted below.
		srcAvatar.CopyAvatar(uiAvatar.avatar);
		srcAvatarData.SetupParts(partsData);
		CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo(srcAvatarData);
		
		uiAvatar.DeleteObject();
		partsList.ClearList(true);
	}
	
	public override void End() {
		Close();
	}
	
	public override void Reset() {
		if(partsList.SelectedItem != null) {
			UIListButton selectedButton = (UIListButton)partsList.SelectedItem;
			// After a purchase the selected item reloads its price, so its jewel label clears and
			// its tap switches to Fitting.
			UIPartsItem partsItem = selectedButton.GetComponent<UIPartsItem>();
			partsItem.ReSetup();
		}
	}
	
	public IEnumerator Fitting(int index) {
		if(uiAvatar == null) {
			yield return null;
		}
		partsList.SetSelectedItem(index);

		if(partsList.SelectedItem != null) {
			UIListButton selectedButton = (UIListButton)partsList.SelectedItem;
			UIPartsItem partsItem = selectedButton.GetComponent<UIPartsItem>();
			this.partsData = partsItem.PartsData;
			Fitting(this.partsData);
		}
		yield return null;
	}
	
	private void Fitting(AvatarPartsData _partsData) {
		if(_partsData != null) {
			AvatarController av = uiAvatar.avatar;
			
			switch(partsType) {
				case 1:
					// Each cast relies on partsType matching the data's class; head parts also set
					// the skin color.
					AvatarHeadData headData = (AvatarHeadData)_partsData;
					av.HeadSpriteName = headData.Id;
					av.SetSkinColor(headData.RGBColor, av.IsBody2SkinColor == 1);
					break;
				case 2:
					AvatarBodyData bodyData = (AvatarBodyData)_partsData;
					av.BodyParts(bodyData);
					break;
				case 3:
				case 4:
					AvatarEquipmentData equipData = (AvatarEquipmentData)_partsData;
					av.EquipParts(equipData);
					break;
				default:
					Debug.LogError("Missing Parts Type: " + partsType);
					break;
			}
			BriterenSoundManager.playSe(seFitting);
		}
		else {
			Debug.Log("Missing Parts Data");
		}
	}
	
	public IEnumerator Buying(int index) {
		partsList.SetSelectedItem(index);
		if(partsList.SelectedItem != null) {
			UIListButton selectedButton = (UIListButton)partsList.SelectedItem;
			UIPartsItem partsItem = selectedButton.GetComponent<UIPartsItem>();
			this.partsData = partsItem.PartsData;
			if(this.partsData != null) {
				PopUpData data = PopUpLibrary.GetData("BuyAvatar");
				if(data != null) {
					string title = LanguageLibrary.GetText(data.Title);
					string message = string.Format(LanguageLibrary.GetText(data.Text), this.partsData.Price);
					// No 0 marks the buy confirmation for TapPopUpNextButton.
					popup.No = 0;
					popup.Setup(title, message, data.Icon, this, true);
					popup.Hide(false);
				}
			}
		}
		yield return null;
	}
	
	protected override void TapPopUpNextButton() {
		popup.Hide(true);
		if(popup.No == 0) {
			// On success the list item is refreshed and the part fitted; on failure the popup is
			// replaced by the one from UIController.InsufficientJewel. A Next on a popup with any
			// other No opens the jewel shop with this parts type.
			if(AvatarPartsManager.Instance.BuyParts(this.partsData.Id)) {	//Is Success
				Reset();
				Fitting(this.partsData);
			}
			else {	//Is Not Success
				popup = UIController.InsufficientJewel(1, this);
			}
		}
		else {
			UIController.Instance.CallMenu("JewelMenuPanel", this.partsType, true, false, true);
		}
	}
	
	protected override void TapPopUpBackButton() {
		// Dropping the unbought part keeps Close from saving it.
		this.partsData = null;
		popup.Hide(true);
	}
	
	protected override void TapPopUpCloseButton() {
		this.partsData = null;
		popup.Hide(true);
	}
	
	private void DecideButton() {
		UIController.Instance.CloseMenu();
		BriterenSoundManager.playSe(seButton);
	}
}
