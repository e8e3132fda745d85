/*
 * One entry in the parts list: a small avatar preview wearing the part, plus its jewel price while
 * not yet bought. Setup copies the source avatar onto the preview and picks which coroutine a tap
 * starts on the parent, Buying for priced parts and Fitting for owned or free ones; ReSetup
 * repeats this after a purchase.
 */
using UnityEngine;

public class UIPartsItem : MonoBehaviour {
	public tk2dSprite jewelIcon;
	public SpriteText jewelNum;
	public UIListButton button;
	public GameObject avatarObject;
	
	private AvatarController avatarCtrl;
	private MonoBehaviour parent;
	private AvatarPartsData partsData;
	private int index;
	private string partsId;
	/// <summary>
	/// Name of the parent's coroutine that TapListItem starts, set to Buying or Fitting.
	/// </summary>
	private string method = string.Empty;
	
	public AvatarPartsData PartsData {
		get { return this.partsData; }
	}
	
	public void Setup(int _index, string _partsId, MonoBehaviour _parent, AvatarController srcAvatar) {
		parent = _parent;
		index = _index;
		partsId = _partsId;
		
		if(button != null) {
			float width = 0.15f;
			float height = 0.6f;
			button.Setup(width, height);
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "TapListItem";
		}
		
		int price = SetupAvatar(_index, _partsId, srcAvatar);
		
		// SetupAvatar returns the price still owed: 0 for bought or free parts and -1 for missing
		// data, and both fall to Fitting.
		if(price > 0) {
			if(jewelNum != null) {
				jewelNum.Text = string.Format("{0:D}", price);
			}
			if(jewelIcon != null) {
				jewelIcon.Hide(false);
			}
			method = "Buying";
		}
		else {
			if(jewelNum != null) {
				jewelNum.Text = string.Empty;
			}
			if(jewelIcon != null) {
				jewelIcon.Hide(true);
			}
			method = "Fitting";
		}
	}
	
	public void ReSetup() {
		int price = SetupAvatar(index, partsId, null);
		
		if(price > 0) {
			if(jewelNum != null) {
				// Unlike Setup, the count here is prefixed with ×.
				jewelNum.Text = string.Format("×{0:D}", price);
			}
			if(jewelIcon != null) {
				jewelIcon.Hide(false);
			}
			method = "Buying";
		}
		else {
			if(jewelNum != null) {
				jewelNum.Text = string.Empty;
			}
			if(jewelIcon != null) {
				jewelIcon.Hide(true);
			}
			method = "Fitting";
		}
	}
	
	private int SetupAvatar(int index, string partsId, AvatarController srcAvatar) {
		int price = 0;
		
		partsData = AvatarPartsManager.Instance.GetAvatarPartsData(partsId);
		if(partsData == null) {
			Debug.LogError("Missing Avatar Parts: " + partsId);
			return -1;
		}
		
		avatarCtrl = avatarObject.GetComponent<AvatarController>();
		if(avatarCtrl != null) {
			avatarCtrl.SetLayer("UIComponent", false);
			avatarCtrl.CopyAvatar(srcAvatar);
			// Uses the part's own PartsType; any other value leaves the preview unchanged.
			switch(partsData.PartsType) {
				case 1:
					AvatarHeadData headData = (AvatarHeadData)partsData;
					avatarCtrl.HeadSpriteName = headData.Id;
					avatarCtrl.SetSkinColor(headData.RGBColor, avatarCtrl.IsBody2SkinColor == 1);
					break;
				case 2:
					AvatarBodyData bodyData = (AvatarBodyData)partsData;
					avatarCtrl.BodyParts(bodyData);
					break;
				case 3:
				case 4:
					AvatarEquipmentData equipData = (AvatarEquipmentData)partsData;
					avatarCtrl.EquipParts(equipData);
					break;
			}
			avatarCtrl.PlayAnimation("hanged", false, 1.0f, WrapMode.Loop);
		}
		
		price = partsData.Price;
		// A part already bought costs nothing more.
		if(AvatarPartsManager.Instance.IsBuyParts(partsData.Id)) {
			price = 0;
		}
		
		return price;
	}
	
	public void TapListItem()
	{
		// Starts the coroutine by name with index as its one argument, so the parent needs a
		// matching method taking an int, such as Fitting or Buying.
		parent.StartCoroutine(method, index);
	}
	
	private void OnEnable() {
		// OnEnable can run before Setup sets avatarCtrl, hence the check; otherwise the hanging
		// loop plays again each time the item is enabled.
		if(avatarCtrl != null) {
			avatarCtrl.PlayAnimation("hanged", false, 1.0f, WrapMode.Loop);
		}
	}
}
