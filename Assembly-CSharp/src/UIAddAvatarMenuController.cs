using UnityEngine;

/// <summary>
/// Add avatar child controller.
/// </summary>
public class UIAddAvatarMenuController : UISubController {
#region property

	/// <summary>
	/// NPCを追加Button.
	/// </summary>
	public UIAddAvatarButton NPCButton;

	/// <summary>
	/// twitter Loginした友達を追加Button.
	/// </summary>
	public UIAddAvatarButton TwitterButton;

	/// <summary>
	/// facebook Loginした友達を追加Button.
	/// </summary>
	public UIAddAvatarButton FacebookButton;

	/// <summary>
	/// Twitterログイン状態フラグ.
	/// </summary>
	bool isTwitterLoggedIn;

	/// <summary>
	/// Facebookログイン状態フラグ.
	/// </summary>
	bool isFacebookLoggedIn;

	/// <summary>
	/// 操作者がいるフロア. 
	/// </summary>
	int curFloor;

#endregion

#region basic method

	/// <summary>
	/// チュートリアルチェック.
	/// </summary>
	protected override void CheckTutorial() {
		// v_Residentcallはうまく動かなかったのでtutoialは飛ばすことにした
		if (!TutorialManager.IsFinish("t_ResidentcallB")) {
			// Tutorial B is marked finished without being shown.
			TutorialManager.Finish("t_ResidentcallB");
		}
		if (!TutorialManager.IsFinish("t_ResidentcallC")) {
			// CreateNPC finishes tutorial C, so this highlight shows only until the first NPC is
			// made.
			TutorialManager.Instance.StartTutorial("t_ResidentcallC", NPCButton.gameObject);
		}
		else if(!TutorialManager.IsFinish("t_SnsfriendA")){
			//移転完了時に、雇用説明が開始できるように、ここで開始する
			TutorialManager.Instance.StartTutorial("t_SnsfriendA" , null);
		}
		// 開放条件が2人、3人の時、SNSからの招待アバターボタン(Twitter, Facebook)操作不能にする
		if (!TutorialManager.IsFinishBusinessTutorial()) {
			// Both SNS buttons stay disabled until the business tutorial is finished.
			this.TwitterButton.Disable ();
			this.FacebookButton.Disable ();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init() {
		this.NPCButton.InitSetting(this, "CreateNPC");
		this.TwitterButton.InitSetting(this, "DoTwitter");
		this.FacebookButton.InitSetting(this, "DoFacebook");
		this.isTwitterLoggedIn = TwitterAndroid.isLoggedIn();
		this.isFacebookLoggedIn = FacebookAndroid.isSessionValid();
		this.curFloor = UIController.Instance.CurrentID;
	}

	/// <summary>
	/// NPCを作る.
	/// </summary>
	public void CreateNPC() {
		bool skipCost = false;
		// NPCを作りますボタンをためしに押したらコストを取らない
		if (!TutorialManager.IsFinish("t_ResidentcallC")) {
			// skipCost is true only for the first press while tutorial C is unfinished, because
			// that press finishes it.
			skipCost = true;
			TutorialManager.Finish("t_ResidentcallC");
		}
		
		int price = skipCost ? 0 : this.NPCButton.Price;
		ApplicationData data = ApplicationDataManager.AppData;
		// Jewels are checked before the avatar is created and subtracted after it. The tutorial
		// press costs none.
		if (data.IsSubJewel(price)) {
			AvatarManager.Instance.AddAvatar(this.curFloor, false, skipCost, string.Empty);
			data.AddJewel(-price, BriterenValues.UsageCode.Add_Avatar, true);
			UIController.Instance.CloseMenu();
		}
		else {
			// 所持しているジュエルより必要数が多ければ
			this.popup = UIController.InsufficientJewel(0, this);
			this.popup.Hide(false);
		}
	}

	/// <summary>
	/// Does the twitter.
	/// </summary>
	public void DoTwitter() {
		// The list panel's Init reads this flag to choose which network to show first.
		SNSController.IsFacebookSelected = false;
		BriterenSNSConst.IsFromAvatarAddition = true;
		if (!UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.Play();
		}
		if (this.isTwitterLoggedIn) {
			SNSController.IsFacebookSelected = false;
			UIController.Instance.CallMenu("AddAvatarListPanel", this.curFloor, true, false, true);
		}
		else {
			// Without a session only the log-in starts; the list panel is not opened.
			InitController.DoNotSuspendForSNS = true;
			SNSTwitterController.LoginTwitter();
		}
	}

	/// <summary>
	/// Does the facebook.
	/// </summary>
	public void DoFacebook() {
		SNSController.IsFacebookSelected = true;
		BriterenSNSConst.IsFromAvatarAddition = true;
		if (!UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.Play();
		}
		if (this.isFacebookLoggedIn) {
			UIController.Instance.CallMenu("AddAvatarListPanel", this.curFloor, true, false, true);
		}
		else {
			InitController.DoNotSuspendForSNS = true;
			SNSFaceBookController.LoginFacebook();
		}
	}

	/// <summary>
	/// Taps the pop up next button.
	/// </summary>
	protected override void TapPopUpNextButton() {
		// パポイ購入が選択された場合
		// 37:ジュエル残高が足りません
		if (this.popup.No == 0) {
			// Number 0 is the value passed to InsufficientJewel in CreateNPC.
			UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
		}
		this.popup.Hide(true);
	}

	/// <summary>
	/// Taps the pop up back button.
	/// </summary>
	protected override void TapPopUpBackButton() {
		this.popup.Hide(true);
	}

#endregion
}
