/*
 * Shows a paged list of Facebook friends or Twitter followers, and lets the player pay two jewels
 * to add one of them as an avatar on the current floor. Init looks up the child widgets, wires the
 * buttons to methods by name, starts the friend fetch for the selected network and sets up the
 * scroll camera. BeginToDisplayFacebookList or BeginToDisplayTwitterList then rebuilds both lists
 * from the shared BriterenSNSConst tables, and the DisplayAvatarList coroutine fills the scroll
 * list with one page. isFacebookShown decides which list, id map, login flag and add method are
 * used, and curPage times maxPerPage picks the page slice. A tap goes through TapListener, which
 * insertingAvatar guards, to facebookAdd or twitterAdd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Avatarを追加選択
/// </summary>
public class UIAddAvatarListController : UISubController {
#region property

	public UISNSLoginButton loginButton;
	UIScrollList uiScrollList;
	UIButton twitterButton;
	UIButton facebookButton;
	// ページ遷移ボタン
	public UIButton nextButton;
	public UIButton prevButton;

	/// <summary>
	/// Built in CreateAvatarList and null until then, so ResetLists checks for null before
	/// clearing.
	/// </summary>
	private List<FriendTowerData> twitterAvatarList;
	private List<FriendTowerData> facebookAvatarList;
	private Camera viewCamera;
	/// <summary>
	/// Chooses the network every other method acts on: true means Facebook and false means Twitter.
	/// </summary>
	private bool isFacebookShown;
	private bool isTwitterLoggedIn;
	private bool isFacebookLoggedIn;

	// 子ボタン
	public UIAddAvatarButton TwitterButton;
	public UIAddAvatarButton FacebookButton;

	// 何階から招待するか
	private int curFloor;

	// 現在何ページ目を閲覧しているか
	private int curPage;
	public int maxPerPage = 10;		// 1ページの最大アバター数
	public AudioClip tapSE;
	/// <summary>
	/// Maps a friend's position in its avatar list to that friend's SNS id, so the index a tap
	/// passes in can be turned back into an id.
	/// </summary>
	private Dictionary<int, string> facebookIdByIndex;
	private Dictionary<int, string> twitterIdByIndex;

	/// <summary>
	/// Set by the first instance to reach Awake. Later instances leave it unchanged.
	/// </summary>
	public static UIAddAvatarListController Instance = null;

	/// <summary>
	/// Set by BeginToDisplayFacebookList once a fetch has finished. After that, an empty Facebook
	/// page shows the "no friend" label instead of starting another fetch.
	/// </summary>
	private bool isFacebookRequested;
	private bool isTwitterRequested;
	
	/// <summary>
	/// Lets Init do its work only once until Close clears it again.
	/// </summary>
	private bool isInited = false;

	/// <summary>
	/// True while a tap is being handled, so further taps are dropped until facebookAdd or
	/// twitterAdd clears it.
	/// </summary>
	private bool insertingAvatar = false;
	private UIPopUpMenu uiPopUpMenu;

#endregion

#region basic method

	protected override void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		
		this.isInited = false;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init() {
		if (this.isInited) {
			return;
		}
		
		// Each child path is resolved relative to this object and must exist in the prefab for the
		// component lookup to succeed.
		this.uiScrollList = this.gameObject.transform.Find("UIListView/FriendList").GetComponent<UIScrollList>();
		this.twitterButton = this.gameObject.transform.Find("Base/TwitterButton").GetComponent<UIButton>();
		this.facebookButton = this.gameObject.transform.Find("Base/FacebookButton").GetComponent<UIButton>();

		this.nextButton = this.gameObject.transform.Find("Base/NextButton").GetComponent<UIButton>();
		this.prevButton = this.gameObject.transform.Find("Base/BackButton").GetComponent<UIButton>();

		this.loginButton = this.gameObject.transform.Find("Base/SNSLoginButton").GetComponent<UISNSLoginButton>();

		this.gameObject.transform.Find("UIListView/NoFriendLabel").gameObject.GetComponent<SpriteText>().Text = string.Empty;
		this.isFacebookRequested = false;
		this.isTwitterRequested = false;
		this.gameObject.transform.Find("Base/Title/AddFriendLabel").GetComponent<SpriteText>().Text = LanguageLibrary.GetText("ChooseTenantTitle");

		this.isFacebookShown = SNSController.IsFacebookSelected;
		// The buttons call back by method name as a string, so renaming ShowTwitterAvatar,
		// ShowFacebookAvatar, GoNextPage or GoPrevPage breaks the wiring without a compile error.
		if (twitterButton != null) {
			twitterButton.scriptWithMethodToInvoke = this;
			twitterButton.methodToInvoke = "ShowTwitterAvatar";
		}
		if (facebookButton != null) {
			facebookButton.scriptWithMethodToInvoke = this;
			facebookButton.methodToInvoke = "ShowFacebookAvatar";
		}
		if (nextButton != null) {
			nextButton.scriptWithMethodToInvoke = this;
			nextButton.methodToInvoke = "GoNextPage";
		}
		if (prevButton != null) {
			prevButton.scriptWithMethodToInvoke = this;
			prevButton.methodToInvoke = "GoPrevPage";
		}
		// The page buttons stay hidden until DisplayAvatarList has a page and
		// CheckPrevAndNextButtonVisibility decides which to show.
		HidePageButton(true);
		
		// If there is no scroll list, Init stops here with isInited still false, so the next Init
		// call tries again.
		if (this.uiScrollList == null) {
			return;
		}
		
		this.viewCamera = UIController.Instance.UIScrollViewCamera;
		if (this.viewCamera != null) {
			// With y 0.17 and height 0.62, the list camera draws the band from 17% to 79% of the
			// screen height.
			this.viewCamera.orthographicSize = 0.62f;
			this.viewCamera.rect = new Rect(0f, 0.17f, 1f, 0.62f);
			this.uiScrollList.renderCamera = this.viewCamera;
			this.uiScrollList.activateWhenAdding = false;
		}
		
		// TwitterもFacebookもメニューから飛ばなくても通信中にフリーズしないようにここでフレンドの取得の通信の開始を行う
		// フレンドアバターの取得
		if (isFacebookShown) {
			SNSController.Instance.StartFacebookTransaction(0);
		}
		else {
			// The Twitter transaction flag is cleared before the fetch starts. DisplayAvatarList
			// clears it again once all thumbnails have loaded.
			SNSController.Instance.IsTwitterTransactioning = false;
			SNSController.Instance.StartTwitterTransaction(0);
		}
		
		this.viewCamera.enabled = true;

		if (this.loginButton != null) {
			this.loginButton.Hide(true);
		}
		
		// The login state is read only here, in Init. DisplayAvatarList uses it to choose between
		// the login button and the list, and the add methods use it to choose between charging and
		// logging in.
		isTwitterLoggedIn = TwitterAndroid.isLoggedIn();
		isFacebookLoggedIn = FacebookAndroid.isSessionValid();
		// This only resets the page and empties the lists. They are filled again when a fetch
		// completes and a BeginToDisplay method calls CreateAvatarList.
		RefreshFriendList();

		// ボタンの状態を適切にしておく
		CheckSNSButtonState();
		// The floor the chosen avatar will be added to.
		curFloor = UIController.Instance.CurrentID;
		
		// Set last, so every early return above leaves Init free to run again.
		this.isInited = true;
	}

	/// <summary>
	/// UIを終了する
	/// </summary>
	public override void Close() {
		// Closing hides the list camera, removes the list items, stops the loading indicator and
		// empties the shared friend tables. Clearing isInited lets a later Init rebuild
		// everything.
		if (this.viewCamera != null) {
			this.viewCamera.enabled = false;
		}
		if (this.uiScrollList != null) {
			this.uiScrollList.ClearList(true);
		}
		if (UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.Stop();
		}
		BriterenSNSConst.TwitterFollowers.Clear();
		BriterenSNSConst.FacebookFriends.Clear();
		
		this.isInited = false;
	}

	/// <summary>
	/// Raises the end event.
	/// </summary>
	public override void End()
	{
		this.Close();
	}

	/// <summary>
	/// Entry point for a tap on a list item. index is the friend's absolute position in the shown
	/// list, not its position on the page.
	/// </summary>
	private IEnumerator TapListener(int index) {
		// insertingAvatar is set before the add and cleared by facebookAdd or twitterAdd on each
		// return path, so a second tap during an add is ignored.
		if(insertingAvatar){
			yield break;
		}else{
			insertingAvatar = true;
		}
		
		Debug.Log("TapListener" + index);
		
		if(isFacebookShown){
			facebookAdd (index);
		}else{
			twitterAdd (index);
		}
		
		yield return null;
	}
	
	// ポップアップのボタンが押された
	protected override void TapPopUpNextButton() {
		// Only popup No 0, the insufficient-jewel popup, opens the jewel menu.
		this.popup.Hide(true);
		this.viewCamera.enabled = true;
		// Close empties the list and the SNS tables before the jewel menu can be opened.
		Close();
		// パポイ購入が選択された場合
		// 37:ジュエル残高が足りません
		if (this.popup.No == 0) {
			UIController.Instance.CallMenu("JewelMenuPanel", 0, true, false, true);
		}
	}

	protected override void TapPopUpBackButton() {
		this.popup.Hide(true);
		// The camera is re-enabled so the list that was hidden behind the popup is drawn again.
		this.viewCamera.enabled = true;
	}

	/// <summary>
	/// Resets the lists.
	/// </summary>
	private void ResetLists() {
		// The existing collections are emptied rather than dropped. CreateAvatarList replaces them
		// right afterward.
		if (this.facebookAvatarList != null) {
			this.facebookAvatarList.Clear();
		}
		if (this.twitterAvatarList != null) {
			this.twitterAvatarList.Clear();
		}
		if (this.facebookIdByIndex != null) {
			this.facebookIdByIndex.Clear();
		}
		if (this.twitterIdByIndex != null) {
			this.twitterIdByIndex.Clear();
		}
	}

	/// <summary>
	/// アバター候補リストを作る
	/// </summary>
	private void CreateAvatarList()
	{
		//  (大きなエラー対策)
		//  GoESNSシステムが通信に失敗してフレンドリストが消えているので
		//  復元する
		BriterenSNSConst.RestoreSNSFriends();
		// The login button starts hidden. DisplayAvatarList shows it again when the shown network
		// is not logged in.
		loginButton.Hide(true);
		
		// i is the key into the id map and must match each friend's position in its avatar list,
		// so shownList[i] and the map agree.
		int i = 0;
		ResetLists();
		
		this.facebookAvatarList = new List<FriendTowerData>();
		this.twitterAvatarList = new List<FriendTowerData>();
		facebookIdByIndex = new Dictionary<int, string>();
		twitterIdByIndex = new Dictionary<int, string>();
		// Page order follows the key order of FacebookFriends. For example, with three friends the
		// keys 0, 1 and 2 map to list positions 0, 1 and 2, matching the index DisplayAvatarList
		// gives each tower.
		foreach (string facebookId in BriterenSNSConst.FacebookFriends.Keys) {
			FriendTowerData data = new FriendTowerData();
			data.FacebookId = facebookId;
			data.FacebookName = BriterenSNSConst.FacebookFriends[facebookId];
			this.facebookAvatarList.Add(data);
			this.facebookIdByIndex.Add(i, facebookId);
			i++;
		}

		// The counter restarts so that the Twitter keys also begin at 0 and line up with
		// twitterAvatarList.
		i = 0;
		foreach (string twitterId in BriterenSNSConst.TwitterFollowers.Keys) {
			FriendTowerData data = new FriendTowerData();
			data.TwitterId = twitterId;
			data.TwitterName = BriterenSNSConst.TwitterFollowers[twitterId];
			this.twitterAvatarList.Add(data);
			this.twitterIdByIndex.Add(i, twitterId);
			
			i++;
		}

		// バグ修正のため、ここではAvatarListの通信は行わずに、開始条件が
		// 揃っている通信の結果を受けたところでリストを作る方法に修正
		StartCoroutine(DisplayAvatarList());
	}

	/// <summary>
	/// Twitterのリストを表示する
	/// </summary>
	private void ShowTwitterAvatar() {
		// Pressing the tab that is already selected only refreshes the button states. Switching
		// resets to page 0 and rebuilds the lists from the shared tables without a new fetch.
		if (!this.isFacebookShown) {
			CheckSNSButtonState();
			return;
		}
		this.isFacebookShown = false;
		this.curPage = 0;
		BriterenSoundManager.playSe(this.tapSE, 1f, 1f, false);
		if (UILoadingIndicator.Instance.IsPlaying()) {
			// Stops the indicator left running for the previous list's thumbnails.
			UILoadingIndicator.Instance.StopForThumbnailPlay();
		}

		CheckSNSButtonState();
		CreateAvatarList();
	}

	/// <summary>
	/// Facebookのリストを表示する
	/// </summary>
	private void ShowFacebookAvatar() {
		if (this.isFacebookShown) {
			CheckSNSButtonState();
			return;
		}
		this.isFacebookShown = true;
		this.curPage = 0;
		BriterenSoundManager.playSe(this.tapSE, 1f, 1f, false);
		if (UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.StopForThumbnailPlay();
		}
		CheckSNSButtonState();
		CreateAvatarList();
	}

	/// <summary>
	/// Twitter, Facebookのフレンドアバターを表示する
	/// </summary>
	private IEnumerator DisplayAvatarList() {
		// Draws one page as a coroutine. It creates a FriendTower for each index from
		// curPage*maxPerPage up to that plus maxPerPage, capped at the list size. It then shows
		// the login button, handles an empty page, or loads the thumbnails one after another.
		if (!this.viewCamera.enabled) {
			this.viewCamera.enabled = true;
		}
		HidePageButton(true);
		// Removes the previous page's towers before the new ones are added.
		this.uiScrollList.ClearList(true);
		List<FriendTowerData> shownList = null;
		
		// 何ページ目を表示するかによって表示の範囲を決める
		int firstElementIndex = this.curPage * this.maxPerPage;
		// For example, with maxPerPage 10, curPage 1 and 14 friends, the range 10 to 20 is cut to
		// 10 to 14, so four towers are built.
		int lastElementIndex = firstElementIndex + this.maxPerPage;
		if (this.isFacebookShown) {
			shownList = this.facebookAvatarList;
			if (shownList != null) {
				if (lastElementIndex > this.facebookAvatarList.Count) {
					lastElementIndex = this.facebookAvatarList.Count;
				}
			}
		}
		else {
			shownList = this.twitterAvatarList;
			if (shownList != null) {
				if (lastElementIndex > this.twitterAvatarList.Count) {
					lastElementIndex = this.twitterAvatarList.Count;
				}
			}
		}
		
		// The controllers are kept in creation order so the thumbnail loop can pair each one with
		// its index by offset.
		List<FriendTowerController> friendTowerControllerList = new List<FriendTowerController>();
		
		for(int i = firstElementIndex; i < lastElementIndex; i++){
			GameObject friendTower = Instantiate(Resources.Load("FriendTower")) as GameObject;
			// The thumbnail is black until SettingAvatarThumbnail loads the picture.
			friendTower.transform.Find("Thumbnail").GetComponent<MeshRenderer>().material.color = Color.black;
			FriendTowerController friendTowerCtrl = friendTower.GetComponent<FriendTowerController>();
			if (friendTowerCtrl != null) {
				// The absolute index i is passed here, and it is the key used later to look up the
				// id.
				friendTowerCtrl.SettingAvatar(i, shownList[i], this);
			}
			friendTowerControllerList.Add(friendTowerCtrl);
			
			this.uiScrollList.AddItem(friendTower);
		}
		// The label is cleared here and set again only when the page turns out to be empty.
		this.gameObject.transform.Find("UIListView/NoFriendLabel").gameObject.GetComponent<SpriteText>().Text = string.Empty;

		if (this.isFacebookShown) {
			// When not logged in, the login button replaces the list. The list camera is turned
			// off so the towers are not drawn, and no thumbnails are loaded.
			if (!this.isFacebookLoggedIn) {
				this.loginButton.Hide(false);
				this.loginButton.InitSetting((int)BriterenCommon.TYPES_SNS.FACEBOOK);
				this.viewCamera.enabled = false;
				yield break;
			}
			// Facebookにフレンドが見つからなかった場合
			if (this.uiScrollList.Count < 1) {
				// If a fetch has already completed, an empty page shows the "no friend" text.
				// Otherwise another fetch is started and the label stays empty.
				if (this.isFacebookRequested) {
					string message = LanguageLibrary.GetText("NoneFriendLabel");
					gameObject.transform.Find("UIListView/NoFriendLabel").gameObject.GetComponent<SpriteText>().Text = message;
				}
				else {
					// Tableが空の場合は再度フレンドアバターを取得するAPIを走らせる
					BriterenSNSConst.IsFromAvatarAddition = true;
					SNSController.Instance.StartFacebookTransaction(0);
				}
				yield break;
			}
		}
		else {
			if (!this.isTwitterLoggedIn) {
				this.loginButton.Hide(false);
				this.loginButton.InitSetting((int)BriterenCommon.TYPES_SNS.TWITTER);
				this.viewCamera.enabled = false;
				yield break;
			}
			
			// Twitterにフレンドが見つからなかった場合
			if (this.uiScrollList.Count < 1) {
				if (this.isTwitterRequested) {
					string message = LanguageLibrary.GetText("NoneFriendLabel");
					gameObject.transform.Find("UIListView/NoFriendLabel").gameObject.GetComponent<SpriteText>().Text = message;
				}
				else {
					// Tableが空の場合は再度フレンドアバターを取得するAPIを走らせる
					BriterenSNSConst.IsFromAvatarAddition = true;
					SNSController.Instance.StartTwitterTransaction(0);
				}
				yield break;
			}
		}
		
		// Reached only when the network is logged in and the page is not empty. The scroll
		// position and page buttons are set before the slow thumbnail loading starts.
		this.uiScrollList.ScrollPosition = 0f;
		UILoadingIndicator.Instance.Stop();
		CheckPrevAndNextButtonVisibility();
		
		int controllerIndex = 0;
		
		// Each thumbnail coroutine is awaited before the next starts, so pictures load in page
		// order. controllerIndex always equals i minus firstElementIndex.
		for(int i = firstElementIndex; i < lastElementIndex; i++){
			FriendTowerController friendTowerCtrl = friendTowerControllerList[controllerIndex];
			if (this.isFacebookShown) {
				yield return StartCoroutine(friendTowerCtrl.SettingAvatarThumbnail(i, shownList[i].FacebookId));
			}
			else {
				yield return StartCoroutine(friendTowerCtrl.SettingAvatarThumbnail(i, shownList[i].TwitterId));
			}
			
			controllerIndex++;
		}
		
		// After the last thumbnail has loaded, the indicator is stopped and the Twitter
		// transaction flag is cleared.
		UILoadingIndicator.Instance.StopForThumbnailPlay();
		
		//画像ローディングが終った後でフラグを落とす
		SNSController.Instance.IsTwitterTransactioning = false;
	}

	/// <summary>
	/// リストでタップされたら
	/// </summary>
	private void twitterAdd(int index) {
		// index must be a key written by the most recent CreateAvatarList.
		string id = twitterIdByIndex[index];
		if (string.IsNullOrEmpty(id)) {
			insertingAvatar = false;
			return;
		}
		// A logged-in player is charged and the avatar is added. Otherwise the Twitter login flow
		// starts, and no jewels are taken.
		if (this.isTwitterLoggedIn) {
			// 必要ジュエル数は2
			int price = 2;
			// If the shared follower table has no entries, a warning popup appears instead of
			// adding an avatar.
			if (BriterenSNSConst.GetTwitterFollowersNum() > 0) {
				ApplicationData data = ApplicationDataManager.AppData;
				// Affordability is checked first, then the avatar is added, and only then are the
				// two jewels subtracted with the Twitter usage code.
				if (data.IsSubJewel(price)) {
					SNSController.IsFacebookSelected = false;
					AvatarManager.Instance.AddAvatar(this.curFloor, true, false, id);
					data.AddJewel(-price, BriterenValues.UsageCode.Add_TwitterAvatar, true);
					// After adding, the lists are emptied and the menu ends on curFloor.
					RefreshFriendList();
					UIController.Instance.EndMenu(this.curFloor);
				}
				else {
					// The popup uses number 0, which TapPopUpNextButton takes as the cue to open
					// the jewel menu.
					this.popup = UIController.InsufficientJewel(0, this);
					this.popup.Hide(false);
				}
			}
			else {
				// 追加してもフレンドが存在しなかった場合
				PopUpData data = PopUpLibrary.GetData("NoMoreTwitterFriend");
				if (data != null) {
					string title = LanguageLibrary.GetText(data.Title);
					string message = LanguageLibrary.GetText(data.Text);
					this.popup.Setup(title, message, data.Icon, this, false);
					// Number 1 is this warning, which offers no Next: Back or X closes it.
					this.popup.No = 1;
					this.popup.Hide(false);
				}
			}
		}
		else {
			// The flag is set before the login call starts the external login.
			InitController.DoNotSuspendForSNS = true;
			SNSTwitterController.LoginTwitter();
		}
		
		// Cleared so that the next tap is accepted.
		insertingAvatar = false;
	}
	
	/// <summary>
	/// Works like twitterAdd, but uses the Facebook id map, login flag, friend count, usage code
	/// and login call, and records Facebook as the selected network.
	/// </summary>
	private void facebookAdd(int index) {
		string id = facebookIdByIndex[index];
		if (string.IsNullOrEmpty(id)) {
			insertingAvatar = false;
			return;
		}
		if (this.isFacebookLoggedIn) {
			// 必要ジュエル数は2
			int price = 2;
			if (BriterenSNSConst.GetFacebookFriendsNum() > 0) {
				ApplicationData data = ApplicationDataManager.AppData;
				if (data.IsSubJewel(price)) {
					SNSController.IsFacebookSelected = true;
					AvatarManager.Instance.AddAvatar(this.curFloor, true, false, id);
					data.AddJewel(-price, BriterenValues.UsageCode.Add_FacebookAvatar, true);
					RefreshFriendList();
					UIController.Instance.EndMenu(this.curFloor);
				}
				else {
					this.popup = UIController.InsufficientJewel(0, this);
					this.popup.Hide(false);
				}
			}
			else {
				// 追加してもフレンドが存在しなかった場合
				PopUpData data = PopUpLibrary.GetData("NoMoreFaceBoockFriend");
				if (data != null) {
					string title = LanguageLibrary.GetText(data.Title);
					string message = LanguageLibrary.GetText(data.Text);
					this.popup.Setup(title, message, data.Icon, this, false);
					// Number 1 marks the warning, which offers no Next action.
					this.popup.No = 1;
					this.popup.Hide(false);
				}
			}
		}
		else {
			InitController.DoNotSuspendForSNS = true;
			SNSFaceBookController.LoginFacebook();
		}
		
		insertingAvatar = false;
	}

	/// <summary>
	/// ログインに伴う変化があったときにリストを操作する
	/// </summary>
	private void RefreshFriendList() {
		// ページ数は1からスタート
		this.curPage = 0;
		// Nothing is drawn again here. The emptied lists stay empty until CreateAvatarList runs.
		ResetLists();
	}

	private void HidePageButton(bool isHidden) {
		if (this.nextButton != null) {
			this.nextButton.Hide(isHidden);
		}
		if (this.prevButton != null) {
			this.prevButton.Hide(isHidden);
		}
	}

	/// <summary>
	/// Moves one page forward. Facebook pages are always drawn from the loaded list. A Twitter page
	/// is drawn only when enough followers are loaded to fill it, or when every usable follower is
	/// loaded. Otherwise that page is fetched.
	/// </summary>
	private void GoNextPage() {
		if (IsLastPage()) {
			this.nextButton.Hide(true);
		}
		this.curPage++;
		
		if (UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.StopForThumbnailPlay();
		}

		BriterenSoundManager.playSe(this.tapSE, 1f, 1f, false);

		CheckPrevAndNextButtonVisibility();

		UILoadingIndicator.Instance.Play();
		
		if (this.isFacebookShown) {
			StartCoroutine(DisplayAvatarList());
		}
		else {
			// twitterAvatarListに十分な数が入っていて、配列のIndexが配列長より短い場合
			if (this.twitterAvatarList.Count >= (this.curPage + 1) * this.maxPerPage || this.twitterAvatarList.Count == BriterenSNSConst.TotalUsableTwitterFollowersNo) {
				// For example, with maxPerPage 10 and curPage now 2, 30 or more loaded followers
				// are enough to draw the page. With only 25 of 40 loaded, page 2 is requested
				// instead.
				StartCoroutine(DisplayAvatarList());
			}
			else {
				BriterenSNSConst.IsFromAvatarAddition = true;
				SNSController.Instance.StartTwitterTransaction(this.curPage);
			}
		}
		if (this.curPage == 0) {
			this.prevButton.Hide(false);
		}
	}
		
	/// <summary>
	/// Moves one page back, always drawing from followers already loaded. The Prev button is hidden
	/// when leaving page 1, because the target page is 0.
	/// </summary>
	private void GoPrevPage() {
		if (this.curPage == 1) {
			this.prevButton.Hide(true);
		}
		this.curPage--;
		
		if (UILoadingIndicator.Instance.IsPlaying()) {
			UILoadingIndicator.Instance.StopForThumbnailPlay();
		}
		
		UILoadingIndicator.Instance.Play();
		BriterenSoundManager.playSe(this.tapSE, 1f, 1f, false);
		
		CheckPrevAndNextButtonVisibility();
		StartCoroutine(DisplayAvatarList());
	}

	/// <summary>
	/// 最後のページかどうかの判定
	/// </summary>
	private bool IsLastPage() {
		// For Facebook the last page comes from the loaded count. For Twitter it comes from the
		// total count of usable followers, since followers arrive page by page. For example, with
		// maxPerPage 10, 20 friends give (20-1)/10 = 1, so page 1 is last, while 21 friends give
		// page 2.
		bool isLastPage = false;
		if (this.isFacebookShown) {
			// バグ修正：3人目のFacebookフレンドが開放中の場合は2でOKだったが、招待可能な人数は2人。
			// 招待可能な人数がプールに表示される最大値の倍数だった場合にこの判定だとおかしくなっていた。
			if (this.facebookAvatarList.Count == 1 || (this.facebookAvatarList.Count - 1) / this.maxPerPage == this.curPage) {
				isLastPage = true;
			}
		}
		else {
			if (this.twitterAvatarList.Count == 1 || (BriterenSNSConst.TotalUsableTwitterFollowersNo - 1) / this.maxPerPage == this.curPage) {
				isLastPage = true;
			}
		}

		return isLastPage;
	}
	
	/// <summary>
	/// Prev is hidden on page 0 and Next is hidden on the last page.
	/// </summary>
	private void CheckPrevAndNextButtonVisibility() {
		if (this.curPage == 0) {
			this.prevButton.Hide(true);
		}
		else {
			this.prevButton.Hide(false);
		}

		// 最後のページだったら
		if (IsLastPage()) {
			this.nextButton.Hide(true);
		}
		else {
			this.nextButton.Hide(false);
		}
	}
	
	/// <summary>
	/// The tab for the shown network is turned on and the other tab is turned off.
	/// </summary>
	private void CheckSNSButtonState() {
		if (this.isFacebookShown) {
			this.facebookButton.SetState(BriterenCommon.BUTTON_STATE.STATE_ON);
			this.twitterButton.SetState(BriterenCommon.BUTTON_STATE.STATE_OFF);
		}
		else {
			this.facebookButton.SetState(BriterenCommon.BUTTON_STATE.STATE_OFF);
			this.twitterButton.SetState(BriterenCommon.BUTTON_STATE.STATE_ON);
		}
	}

	/// <summary>
	/// Marks the Facebook fetch as done, so an empty result now shows the label. It then rebuilds
	/// both lists and draws the current page.
	/// </summary>
	public void BeginToDisplayFacebookList() {
		Debug.Log("BeginToDisplayFacebookList is triggered!!!");
		this.isFacebookRequested = true;
		// バグ修正のため、リスト作成処理はSNSの開始の通信が終わった直後にして
		// 通信完了後に走らせる
		CreateAvatarList();
	}

	public void BeginToDisplayTwitterList() {
		Debug.Log("BeginToDisplayTwitterList is triggered!!!");
		this.isTwitterRequested = true;
		// バグ修正のため、リスト作成処理はSNSの開始の通信が終わった直後にして
		// 通信完了後に走らせる
		CreateAvatarList();
	}

	public void PushNoFriendWindow() {
	}

	/// <summary>
	/// Shows the network error text in a popup built through UIController and keeps the popup in
	/// uiPopUpMenu.
	/// </summary>
	public void PushNetworkErrorAlert() {
		string message = LanguageLibrary.GetText("NetworkErrorMsg");
		this.uiPopUpMenu = UIController.Instance.CallPopUp(string.Empty, message, string.Empty, this, false, 0, true);
	}

#endregion
}
