/*
 * Runs the friend-tower menu. Init sets up the title, the scroll view camera and the button
 * handlers, then CreateFriendDataList fetches the user's friend list from the server. It parses
 * that list into the static FriendTowerDataList, builds one scroll item per entry and records each
 * friend in the local database by type. TapListener fills the popup for one list index, storing
 * that friend's uid in targetId and targetRemovalId for the popup button handlers to use. popup.No
 * tells those handlers which dialog is showing: 0 friend actions, 1 removal confirm or result, 2
 * network or bad-client error, 3 update-app prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Constants;

public class UIFriendTowerMenuController : UISubController
{
	public UIScrollList FriendTowerList;
	public UIButton addButton;
	public UIButton codeButton;
	public UIButton requestButton;
	public SpriteText noneLabel;
    /// <summary>
    /// Shared static list whose indices match the index each item gets in InitSetting. It stays
    /// null until a fetch succeeds and is set back to null by Close.
    /// </summary>
    public static List<FriendTowerData> FriendTowerDataList = null;
	private Camera viewCamera;
	private UIPopUpMenu uiPopUpMenu = null;

	/// <summary>
	/// Uid of the friend chosen in TapListener. RemoveFriend sends it to the server and
	/// RefreshFriendList drops matching entries.
	/// </summary>
	private string targetRemovalId = string.Empty;
    /// <summary>
    /// Uid of the friend to visit, also set in TapListener. While it is empty, Next on the No 0
    /// popup does nothing.
    /// </summary>
    private string targetId = string.Empty;
    private readonly int MaxTextSize = 100;

    public override void Init()
	{
		gameObject.transform.Find("Base/Title/TitleLabel").GetComponent<SpriteText>().Text = LanguageLibrary.GetText("MmFriend");
		GameObject.Find("Base/Button/NextButton").GetComponent<UIButton>().Hide(false);

		// With no list assigned, Init returns here, so the camera is not set up, no fetch starts
		// and the buttons stay unwired.
		if (FriendTowerList == null)
		{
			return;
		}
		FriendTowerList.gameObject.active = true;

        ResetPopup();

		viewCamera = UIController.Instance.UIScrollViewCamera;
		if(viewCamera != null){
			// The viewport spans the full width and runs from 17% to 79% of screen height. The
			// orthographic size uses the same 0.62 height fraction.
			viewCamera.orthographicSize = 0.62f;
            viewCamera.rect = new Rect(0f, 0.17f, 1f, 0.62f);
			FriendTowerList.renderCamera = viewCamera;
		}
		// The coroutine runs synchronously until its first yield on the web request, so the
		// loading indicator starts before the buttons below are wired.
		StartCoroutine (CreateFriendDataList ());

		if (addButton != null)
		{
			addButton.scriptWithMethodToInvoke = this;
			addButton.methodToInvoke = "OpenFriendAddPanel";
			addButton.Text = LanguageLibrary.GetText("FriendAdd");
		}
		if (codeButton != null)
		{
			codeButton.scriptWithMethodToInvoke = this;
			codeButton.methodToInvoke = "OpenFriendCodePanel";
			codeButton.Text = LanguageLibrary.GetText("FriendCode");
		}
		if (requestButton != null)
		{
			requestButton.scriptWithMethodToInvoke = this;
			requestButton.methodToInvoke = "OpenFriendRequestPanel";
			requestButton.Text = LanguageLibrary.GetText("FriendRequest");
		}
		// Hidden here; CreateFriendDataList shows it again only when the fetched list is empty.
		noneLabel.Hide(true);
        if (viewCamera != null)
        {
            viewCamera.enabled = true;
        }
        // One-shot flag: lucky time is shown only on the first Init after returning from a
        // friend's tower, then cleared.
        if (DisplayFriendTower.IsFromFriendTower)
        {
            CrazyTowerDatabaseHelper.Instance.DisplayLuckyTime();
        }
        DisplayFriendTower.IsFromFriendTower = false;
	}

	private IEnumerator CreateFriendDataList(){

        if (!UILoadingIndicator.Instance.IsPlaying())
        {
            UILoadingIndicator.Instance.Play();
        }

        // Falls back to reading the GUID from the database when the cached UserGUID is empty.
        var userGuid = CrazyTowerDatabaseHelper.UserGUID;

        if (String.IsNullOrEmpty(userGuid))
        {
            userGuid = CrazyTowerDatabaseHelper.Instance.SelectGUID();
        }

        string friend_list_url_with_id = URLs.friend_list_url + userGuid;
		WWW request = new WWW(friend_list_url_with_id);
        yield return request;
        // On a request error only a message is shown and the indicator stopped.
        // FriendTowerDataList is not yet replaced at this point, so it keeps its previous value.
        if (request.error != null)
        {
            string mes = LanguageLibrary.GetText("NetworkErrorMsg");
            popup.Setup(string.Empty, mes, string.Empty, this, false);

            if (UILoadingIndicator.Instance.IsPlaying())
            {
                UILoadingIndicator.Instance.Stop();
            }
            yield break;
        }
        // Walks the JSON token stream. ObjectStart begins a fresh record, each known property name
        // reads the following token into a field, and ObjectEnd appends the record. Unknown
        // properties are passed over. For example, {"ctid":"a","floor":"12"} yields FriendUid "a"
        // and FloorNum 12, since floor is read through int.Parse of the value's string.
        JsonReader reader = new JsonReader(request.text);
        FriendTowerData ftData = null;
        FriendTowerDataList = new List<FriendTowerData>();
        while (reader.Read())
        {
            if (reader.Value == null && reader.Token.ToString().Equals("ObjectStart"))
            {
                ftData = new FriendTowerData();
            }
            else if (reader.Value == null && reader.Token.ToString().Equals("ObjectEnd"))
            {
                reader.Read();
                FriendTowerDataList.Add(ftData);
                ftData = new FriendTowerData();      
            }
            else if(reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("ctid"))
            {
                reader.Read();
                ftData.FriendUid = reader.Value.ToString();
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("ctname"))
            {
                reader.Read();
                ftData.FriendName = reader.Value.ToString();
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("floor"))
            {
                reader.Read();
                ftData.FloorNum = int.Parse(reader.Value.ToString());
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("ftype"))
            {
                reader.Read();
                ftData.FriendType = reader.Value.ToString();
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("fcode"))
            {
                reader.Read();
                ftData.TowerCode = reader.Value.ToString();
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("tw"))
            {
                reader.Read();
                ftData.TwitterId = reader.Value.ToString();
            }
            else if (reader.Token.ToString().Equals("PropertyName") && reader.Value.ToString().Equals("fb"))
            {
                reader.Read();
                ftData.FacebookId = reader.Value.ToString();
            }
        }

        // An empty result shows the none label instead of building items.
        if (FriendTowerDataList.Count < 1)
        {
            noneLabel.Text = LanguageLibrary.GetText("NoneFriendLabel");
            noneLabel.Hide(false);
        }
        else
        {
            noneLabel.Hide(true);
            // Clears existing items and then instantiates one FriendTower prefab per entry. Each
            // item is given its index i so a tap can map back to FriendTowerDataList[i].
            FriendTowerList.ClearList(true);
            for (var i = 0; i < FriendTowerDataList.Count; i++)
            {
                GameObject friendTower = Instantiate(Resources.Load("FriendTower")) as GameObject;
                FriendTowerController friendTowerCtrl = friendTower.GetComponent<FriendTowerController>();
                if (friendTowerCtrl != null)
                {
                    friendTowerCtrl.InitSetting(i, FriendTowerDataList[i], this);
                }
                FriendTowerList.AddItem(friendTower);

                // FriendType decides which id is stored alongside the uid: the tower code, the
                // Facebook id or the Twitter id. Any other type stores nothing locally.
                if (FriendTowerDataList[i].FriendType.Equals("towercode"))
                {
                    CrazyTowerDatabaseHelper.Instance.InsertTowerCodeFriend(FriendTowerDataList[i].TowerCode, FriendTowerDataList[i].FriendUid);
                }
                else if (FriendTowerDataList[i].FriendType.Equals("Facebook"))
                {
                    CrazyTowerDatabaseHelper.Instance.InsertFacebookFriend(FriendTowerDataList[i].FacebookId, FriendTowerDataList[i].FriendUid);
                }
                else if (FriendTowerDataList[i].FriendType.Equals("Twitter"))
                {
                    CrazyTowerDatabaseHelper.Instance.InsertTwitterFriend(FriendTowerDataList[i].TwitterId, FriendTowerDataList[i].FriendUid);
                }
            }
           
        } 

        if (UILoadingIndicator.Instance.IsPlaying())
        {
            UILoadingIndicator.Instance.Stop();
        }
	}

    /// <summary>
    /// Re-shows the X and Next buttons that TapPopUpNextButton hides while a friend's tower is
    /// loading.
    /// </summary>
    private void ResetPopup()
    {
        popup.transform.Find("Base/XButton").GetComponent<UIButton>().Hide(false);
        popup.transform.Find("Base/Button/NextButton").GetComponent<UIButton>().Hide(false);
    }

	private void OpenFriendAddPanel(){
		UIController.Instance.CallMenu("FriendAddPanel", 0, true, false, true);
	}

	private void OpenFriendCodePanel(){
		UIController.Instance.CallMenu("FriendCodePanel", 0, true, false, true);
	}

	private void OpenFriendRequestPanel(){
		UIController.Instance.CallMenu("FriendRequestPanel", 0, true, false, true);
	}

	/// <summary>
	/// Disables the scroll camera, removes all items, stops the indicator and drops the shared
	/// static list. End delegates here.
	/// </summary>
	public override void Close()
	{

		if(viewCamera != null)
			viewCamera.enabled = false;
		if(FriendTowerList != null)
			FriendTowerList.ClearList(true);
		if(UILoadingIndicator.Instance.IsPlaying())
		{
			UILoadingIndicator.Instance.Stop();
		}
		FriendTowerDataList = null;
	}

	public override void End()
	{
		Close();
	}

    private IEnumerator TapListener(int index)
    {
        String title = String.Empty;
		// Reads the entry at the given index, so the index must be valid for the current
		// FriendTowerDataList.
		var friendName = FriendTowerDataList[index].FriendName;
		targetRemovalId = FriendTowerDataList[index].FriendUid;
		if(String.IsNullOrEmpty(friendName))
		{
			// Fallback display name used when the friend has no name.
			friendName = "フレンド";
		}


        // For FloorNum 12 and name "A" the message is "12F  A".
        String message = FriendTowerDataList[index].FloorNum.ToString() + "F  " + friendName;

        popup.Setup(title, message, null, this, true);
        popup.transform.Find("Base/Button/NextButton").GetComponent<UIButton>().Hide(false);
        // No 0 marks the friend action dialog. Its Back button is relabelled for delete and its
        // Next button for visit.
        popup.No = 0;
        popup.Hide(false);
        GameObject.Find("UIController/PopUpMenu/Base/Button/BackButton/control_text").GetComponent<SpriteText>().Text = LanguageLibrary.GetText("DeleteFriendButtonLable");
        GameObject.Find("UIController/PopUpMenu/Base/Button/NextButton/control_text").GetComponent<SpriteText>().Text = LanguageLibrary.GetText("VisitFriendButtonLable");
        targetId = FriendTowerDataList[index].FriendUid;
		yield return null;
    }

    /// <summary>
    /// Dispatches on popup.No. From No 0 it visits the friend, from No 1 it performs the removal,
    /// and from No 3 it opens the app update page.
    /// </summary>
    protected override void TapPopUpNextButton()
    {
        popup.Hide(true);
        if (popup.No == 0)
        {
            if (!String.IsNullOrEmpty(targetId))
            {

                String mes = LanguageLibrary.GetText("TowerFileLoadingMsg");
                // Shows a loading popup. The X and Next buttons of popup are hidden so it cannot
                // be dismissed mid-load; the Display*Error methods restore them through
                // ResetPopup.
                uiPopUpMenu = UIController.Instance.CallPopUp(string.Empty, mes, string.Empty, this, false, 0, true);

                popup.transform.Find("Base/XButton").GetComponent<UIButton>().Hide(true);
                popup.transform.Find("Base/Button/NextButton").GetComponent<UIButton>().Hide(true);

                if (!UILoadingIndicator.Instance.IsPlaying())
                {
                    UILoadingIndicator.Instance.Play();
                }

                this.ShowFriendTower(targetId);
            }
        }
        else if (popup.No == 1)
        {
            StartCoroutine(RemoveFriend());
        }
        else if (popup.No == 3)
        {
            // Update prompt: opens the update URL, re-enables the scroll camera and closes the
            // popup.
            CrazyTower.OpenURL_UpdateApp();
            if (viewCamera != null)
            {
                viewCamera.enabled = true;
            }
            popup.Hide(true);
        }       
    }

    /// <summary>
    /// From the No 0 dialog, Back opens the removal confirmation as No 1, whose Next then starts
    /// RemoveFriend. Every other state just closes the popup and re-enables the camera.
    /// </summary>
    protected override void TapPopUpBackButton()
    {
        if (popup.No == 0)
        {
            // Does nothing if no friend was chosen.
            if (String.IsNullOrEmpty(targetRemovalId))
            {
                return;
            }
            var data = PopUpLibrary.GetData("RemoveFriend");
            if (data != null)
            {
                var title = LanguageLibrary.GetText(data.Title);
                var message = LanguageLibrary.GetText(data.Text);
                popup.Setup(title, message, data.Icon, this, true);
                popup.No = 1;
                popup.Hide(false);
            }
        }
        else if (popup.No == 1 || popup.No == 2 || popup.No == 3)
        {
            if (viewCamera != null)
            {
                viewCamera.enabled = true;
            }
            popup.Hide(true);
        }
        else
        {
            if (viewCamera != null)
            {
                viewCamera.enabled = true;
            }
            popup.Hide(true);
        }       
    }

    protected override void TapPopUpCloseButton()
    {
        if (viewCamera != null)
        {
            viewCamera.enabled = true;
        }
        popup.Hide(true);
    }

    private IEnumerator RemoveFriend()
    {


		// Needs both a chosen friend and a cached UserGUID; otherwise it ends with no request and
		// no popup.
		if (String.IsNullOrEmpty(targetRemovalId) || String.IsNullOrEmpty(CrazyTowerDatabaseHelper.UserGUID))
		{
			yield break;
		}
		if(!UILoadingIndicator.Instance.IsPlaying())
		{
			UILoadingIndicator.Instance.Play();
		}
		// Sends the friend's uid followed by "&from_ctid=" and the user's GUID.
		string remove_friend_url = URLs.friend_delete_url + targetRemovalId + "&from_ctid=" + CrazyTowerDatabaseHelper.UserGUID;
		WWW request = new WWW(remove_friend_url);
		yield return request;
		if(request.error == null)
		{
			var data = PopUpLibrary.GetData("RemoveFriendSuccess");
			if(data != null)
			{
				var title = LanguageLibrary.GetText(data.Title);
				var message = LanguageLibrary.GetText(data.Text);
				popup.Setup(title, message, data.Icon, this, false);
	 			// Result popups also use No 1, so their Back button closes them through the shared
	 			// 1/2/3 branch.
	 			popup.No = 1;
				popup.Hide(false);
			}
			// The list is updated locally only after the server reports success; no refetch is
			// made.
			RefreshFriendList();
		}
		else
		{
			var data = PopUpLibrary.GetData("RemoveFriendFailed");
			if(data != null)
			{
				var title = LanguageLibrary.GetText(data.Title);
				var message = LanguageLibrary.GetText(data.Text);
				popup.Setup(title, message, data.Icon, this, false);
	 			popup.No = 1;
				popup.Hide(false);
			}
		}
		if(UILoadingIndicator.Instance.IsPlaying())
		{
			UILoadingIndicator.Instance.Stop();
		}
        yield return null;
    }

    private void RefreshFriendList()
    {
		if(targetRemovalId != null)
        {
			// Removes entries whose uid matches, then rebuilds every item so the indices passed to
			// InitSetting line up with the shortened list again.
			for(int i = 0; i < FriendTowerDataList.Count; i++)
			{
				if(FriendTowerDataList[i].FriendUid.Equals(targetRemovalId))
                {
                    FriendTowerDataList.Remove(FriendTowerDataList[i]);
				}
			}
			FriendTowerList.ClearList(true);
			for(var i = 0; i < FriendTowerDataList.Count; i++)
			{
				GameObject friendTower = Instantiate(Resources.Load("FriendTower")) as GameObject;
				FriendTowerController friendTowerCtrl = friendTower.GetComponent<FriendTowerController>();
				if(friendTowerCtrl != null)
				{
					friendTowerCtrl.InitSetting(i, FriendTowerDataList[i], this);
				}
				FriendTowerList.AddItem(friendTower);    
			}
		}
	}

    private void ShowFriendTower(string targetFriendCtid)
    {
        // Saves the current tower's floors to the local database before loading the friend's
        // tower.
        CrazyTowerDatabaseHelper.Instance.UpdateAllTables(FloorManager.CollectSavableFloorList(true), true);
        StartCoroutine(DisplayFriendTowerCoroutine(targetFriendCtid));
    }

    private IEnumerator DisplayFriendTowerCoroutine(String targetFriendCtid)
    {
        if (String.IsNullOrEmpty(targetFriendCtid))
        {
            yield break;
        }
        // The app version is sent with the request, which lets the server answer with a version
        // error status.
        string visit_friend_url_with_id = URLs.visit_friend_url + targetFriendCtid + "&version=" + CrazyTowerDatabaseHelper.ApplicationVersion;
        WWW request = new WWW(visit_friend_url_with_id);
        yield return request;

        var replyStatus = -1;
        if (request.error == null)
        {
            // Replies shorter than MaxTextSize (100 bytes) are treated as possible status JSON.
            // Longer ones skip the parse, so replyStatus stays -1 and they go to the save-file
            // download. For example, a 5000-byte reply is downloaded directly.
            if (request.size < MaxTextSize)
            {
                replyStatus = SaveFileManager.Instance.TryToParseJson(request.text);
            }
            // Status mapping: 0 shows the update prompt, 1 the bad-client message, -1 starts the
            // save file download, and any other value is shown as a network error.
            if (replyStatus == 0)
            {
                DisplayVersionError();
            }
            else if (replyStatus == 1)
            {
                DisplayBadClientError();
            }
            else if (replyStatus == -1)
            {
                // SaveFileManager takes over the reply here; this path does not stop the loading
                // indicator.
                SaveFileManager.Instance.DownloadFriendSaveFile(request);
            }
            else
            {
                DisplayNetworkError();
            }
        }
        else
        {
            DisplayNetworkError();
        }
    }

    /// <summary>
    /// Each error display sets its message, restores the popup buttons, sets No and stops the
    /// indicator. No 2 lets Back or X simply close the popup.
    /// </summary>
    private void DisplayNetworkError()
    {
        popup.Setup(string.Empty, LanguageLibrary.GetText("NetworkErrorMsg"), null, this, false);
        ResetPopup();
        popup.No = 2;
        UILoadingIndicator.Instance.Stop();
    }

    private void DisplayVersionError()
    {
        popup.Setup(string.Empty, LanguageLibrary.GetText("AlertMsgUpdateApp1"), null, this, true);
        ResetPopup();
        // No 3 makes Next open the update URL.
        popup.No = 3;
        UILoadingIndicator.Instance.Stop();
    }

    private void DisplayBadClientError()
    {
        popup.Setup(string.Empty, LanguageLibrary.GetText("AlertMsgBadUser"), null, this, false);
        ResetPopup();
        popup.No = 2;
        UILoadingIndicator.Instance.Stop();
    }
}
