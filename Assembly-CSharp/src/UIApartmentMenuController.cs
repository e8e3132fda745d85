/*
 * Runs the menu for one residential floor. It lists the avatars staying there and lets the player
 * open an avatar's menu, clear the floor's shop, or move the floor for one jewel. Init reads the
 * floor id from UIController.CurrentID and binds one item to each stayList slot; the delete and
 * move buttons call back by method name. The shared popup's No records which dialog is open: 0 is
 * the delete confirmation, 1 the cannot-delete warning and 2 the missing-jewels notice.
 * TapPopUpNextButton acts on that number. CheckTutorial finishes or starts tutorial steps and
 * turns off deletion while the business tutorial is unfinished.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Apartment menu controller.
/// </summary>
public class UIApartmentMenuController : UISubController {
#region property
	
	/// <summary>
	/// アバターアイコン.
	/// </summary>
	public UIAvatarItemMenu[] items;
	
	/// <summary>
	/// 説明文ラベル.
	/// </summary>
	public SpriteText label;
	
	/// <summary>
	/// フロア削除ボタン.
	/// </summary>
	public UIButton deleteButton;
	
	/// <summary>
	/// フロア移転ボタン.
	/// </summary>
	public UIButton moveButton;
	
	/// <summary>
	/// 更地から住居へ移転時のボタン効果音.
	/// </summary>
	public AudioClip seButton;
	
	/// <summary>
	/// フロアIDを格納.
	/// </summary>
	int mFloor;
	
	/// <summary>
	/// 住居フロア情報を格納.
	/// </summary>
	ResidentialFloorData rfd;
	
	/// <summary>
	/// フロア移動のジュエル消費.（1ジュエル）
	/// </summary>
	readonly int floorMovePrice = 1;

#endregion

#region basic method
		
	/// <summary>
	/// チュートリアルを有効化する.
	/// </summary>
	protected override void CheckTutorial() {
		// v_Residentcallはうまく動かなかったのでtutoialは飛ばすことにした
		if (!TutorialManager.IsFinish("t_ResidentcallA")) {
			// t_ResidentcallA is marked finished outright rather than shown.
			TutorialManager.Finish("t_ResidentcallA");
		}
		if (!TutorialManager.IsFinish("t_ResidentcallB")) {
			TutorialManager.Instance.StartTutorial("t_ResidentcallB", markObject);
		}
		if (!TutorialManager.IsFinish("t_ResidentcallD")) {
			if(AvatarManager.IsNormalAvatar())
				TutorialManager.Instance.StartTutorial("t_ResidentcallD", UIController.Instance.CloseButtonObject);
		}
		// Once t_JewelB is finished, any t_BuildRestaurantB help still running is ended before
		// t_Neet starts.
		if (TutorialManager.IsFinish("t_JewelB")) {
			if(TutorialManager.Instance.IsCurrentHelp("t_BuildRestaurantB")){
				TutorialManager.Instance.EndTutorial();
			}
			TutorialManager.Instance.StartTutorial("t_Neet", markObject);
		}
		// 開放条件が3個商店になるまでのチュートリアル中は、
		// 引越しは出来なくする
		if (!TutorialManager.IsFinishBusinessTutorial()) {
			this.deleteButton.controlIsEnabled = false;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init() {
		mFloor = UIController.Instance.CurrentID;
		FloorData fd = FloorManager.GetFloorData(mFloor);
		rfd = (ResidentialFloorData)fd;
		if (rfd == null) {
			return;
		}
		ShopData data = ShopLibrary.GetData(fd.FloorId);
		if(label != null){
			label.Text = data.GetName();
		}
		
		this.markObject = null;

		// 3商店開放チュートリアル中は、アバターを終わらせるボタンを無効にする
		bool isTutorial3Store = TutorialManager.IsFinish("t_ResidentcallC") && !TutorialManager.IsFinish("t_Slotresident");
		// i walks stayList in step with items, so items[k] shows stayList[k]. Null items still
		// advance i.
		int i = 0;
		foreach (UIAvatarItemMenu item in items){
			if(item != null){
				string avatarId = rfd.stayList[i];
				item.Setting(i, this, avatarId, mFloor, true);
				
				// チュートリアル中にしか表れないアバター枠は無効化
				if (isTutorial3Store && string.IsNullOrEmpty(avatarId)) {
					item.Disable();
				}
				
				// チュートリアルにてマークするボタンを設定
				if(this.markObject == null){
					this.markObject = item.gameObject;
				}
			}
			i++;
		}
		
		// 削除ボタンの設定
		if (deleteButton != null) {
			deleteButton.scriptWithMethodToInvoke = this;
			deleteButton.methodToInvoke = "DeleteButton";
			deleteButton.Text = LanguageLibrary.GetText("FloorDelete");
			deleteButton.controlIsEnabled = true;
		}
		
		// 移転ボタンの設定
		if (moveButton != null) {
			moveButton.scriptWithMethodToInvoke = this;
			moveButton.methodToInvoke = "MoveButton";
			moveButton.Text = LanguageLibrary.GetText("MoveFloorTitle");
		}
	}

	/// <summary>
	/// アバターUIComponentを閉じるときに実行.
	/// </summary>
	public override void Close() {
		// Closing destroys each avatar preview, hides any popup, ends the t_ResidentcallD help if
		// it is active, and clears the label.
		foreach (UIAvatarItemMenu item in items) {
			if(item != null){
				item.DestroyAvatar();
			}
		}
		
		if (this.popup != null) {
			this.popup.Hide(true);
		}
		
		if(TutorialManager.Instance.IsCurrentHelp("t_ResidentcallD")){
			TutorialManager.Instance.EndTutorial();
		}
		
		label.Text = string.Empty;
		label.Delete();
	}
	
	/// <summary>
	/// Raises the end event.
	/// </summary>
	public override void End()
	{
		this.Close();
	}

	/// <summary>
	/// リストのアバターが押された時の処理
	/// </summary>
	/// <param name="index"> リストのインデックス </param>
	/// <returns></returns>
	public IEnumerator SelectListItem(int index)
	{
		// The menu closes first, and the chosen avatar's id is passed to the avatar menu through
		// UIController.AvatarId.
		this.Close();
		string avatarId = rfd.stayList[index];
		UIController.Instance.AvatarId = avatarId;
		UIController.Instance.CallMenu("AvatarMenuPanel", 0, true, false, true);
		yield return null;
	}

	/// <summary>
	/// アバター追加メニューを開く.
	/// </summary>
	public void AddAvatar() {
		this.Close();
		UIController.Instance.CallMenu("AddAvatarPanel", this.mFloor, true, false, true);
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	public override void Reset() {
	}
	
	/// <summary>
	/// フロア削除ボタン操作時の処理.
	/// </summary>
	void DeleteButton() {
		// Ignored while a popup is already showing.
		if (this.popup.IsHidden) {
			// もしフロア内にアバターが住んでいたらアバター削除不可、新しく移動先を見つけてくる
			bool isReset = true;
			// Only the first ParticipantNumber slots are checked. One avatar that is not jobless
			// blocks deletion. For example, two jobless residents and one employed resident lead
			// to the error popup.
			int aMax = rfd.ParticipantNumber;	// 滞在人数上限
			for (int i = 0; i < aMax; i ++) {
				AvatarData avatarData = AvatarManager.GetAvatarData(rfd.stayList[i]);
				if (avatarData != null && !avatarData.IsJobless()) {
					isReset = false;
					break;
				}
			}
			
			bool isUsefulCheckMark = true;
			PopUpData popUpData = null;
			int popUpNo = 0;
			// No 0 asks for confirmation and shows the check mark. No 1 is the warning and hides
			// it.
			if (isReset) {
				// フロア削除の確認ポップアップ
				popUpData = PopUpLibrary.GetData("DeleteApartment");
				popUpNo = 0;
				isUsefulCheckMark = true;
			}
			else {
				// アバターが住んでいるので削除できない警告ポップアップ
				popUpData = PopUpLibrary.GetData("DeleteApartmentError");
				popUpNo = 1;
				isUsefulCheckMark = false;
			}
			
			if (popUpData != null) {
				string title = LanguageLibrary.GetText(popUpData.Title);
				string message = LanguageLibrary.GetText(popUpData.Text);
				this.popup.Setup(title, message, popUpData.Icon, this, isUsefulCheckMark);
				this.popup.No = popUpNo;
				this.popup.Hide(false);
			}
			
			BriterenSoundManager.playSe(seButton, 1f, 1f, false);
		}
	}
	
	/// <summary>
	/// ポップアップのボタンが押された.
	/// </summary>
	protected override void TapPopUpNextButton() {
		this.popup.Hide(true);
		// No 0 clears the shop and closes the menu, No 2 opens the jewel menu, and No 1 only hides
		// the popup.
		if (this.popup.No == 0) {
			FloorController floorCtrl = FloorManager.GetFloorController(this.mFloor);
			if (floorCtrl != null) {
				floorCtrl.DeleteShop();		// フロアを更地にする処理へ移動
			}
			
			// メニューを閉じる
			EndMenu(-1);
		}
		// ジュエルがたりない時の遷移
		else if (this.popup.No == 2) {
			UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
		}
	}
	
	/// <summary>
	/// ポップアップのやめるボタンが押された.
	/// </summary>
	protected override void TapPopUpBackButton() {
		this.popup.Hide(true);
	}
	
	/// <summary>
	/// 移動ボタン操作時の処理.
	/// </summary>
	void MoveButton() {
		ApplicationData data = ApplicationDataManager.AppData;
		// The one-jewel price is checked before the floor move is generated from the floor's
		// displayed position.
		if (data.IsSubJewel(floorMovePrice)) {
			FloorController floorCtrl = FloorManager.GetFloorController(this.mFloor);
			if (floorCtrl != null) {
				UIController.GenerateMoveFloor(floorCtrl.DispFloor);
				EndMenu(-1);
			}
		}
		else {
			// ジュエルがたりない場合はジュエル購入メニューへ
			this.popup = UIController.InsufficientJewel(0, this);
			this.popup.Hide(false);
			// Number 2 is set here so that a Next tap on this popup leads to the jewel menu.
			this.popup.No = 2;
		}
	}
#endregion
}
