/*
 * Builds a scrollable list of the avatars flagged as lovers. Init turns on the scroll list and
 * scroll-view camera, adds one AvatarItem prefab per lover, shows the lover count against
 * RivalTowerLibrary.Count, and shows a "none" label when the list is empty. The button leads to
 * CallCrazyMenuList, which closes this menu and opens "CmListMenuPanel". Close turns off the
 * camera, clears the list and resets isInit.
 */
using UnityEngine;

public class UILoverListMenuController : UISubController {

	[SerializeField]public SpriteText totalNumLabel;
	[SerializeField]public UIScrollList uiScrollList;
	[SerializeField]public UIButton button;
	[SerializeField]public SpriteText noneLabel;


	Camera viewCamera;

	// Use this for initialization
	public override void Init()
	{
		// Returning here leaves isInit false and the camera untouched.
		if (uiScrollList == null) {return;}
		uiScrollList.gameObject.active = true;

		viewCamera = UIController.Instance.UIScrollViewCamera;
		if (viewCamera != null) {

			viewCamera.orthographicSize = 0.6f;
			// The viewport spans the full width and the middle 60% of the screen height, from 20%
			// to 80%.
			viewCamera.rect = new Rect(0.0f, 0.2f, 1.0f, 0.6f);
		}
				
		int count = 0;
		foreach (string key in AvatarManager.AvatarDataList.Keys) {

			AvatarData data = AvatarManager.AvatarDataList[key];

			if (data != null && data.IsLover) {
				GameObject obj = Instantiate(Resources.Load("UIRes/AvatarItem")) as GameObject;
				UIAvatarItemMenu menu = obj.GetComponent<UIAvatarItemMenu>();
				// count is both the item index (the third lover gets 2) and, after the loop, the
				// lover total.
				menu.Setting(count, this, key);
				uiScrollList.AddItem(obj);
				count++;
			}
		}
		
		// Button
		if (button != null) {
			button.scriptWithMethodToInvoke = this;
			// The button finds its handler by name, so renaming CallCrazyMenuList breaks the link.
			button.methodToInvoke = "CallCrazyMenuList";		
		}
			
		// Avatar Info
		if (totalNumLabel != null) {

			var totalNum = RivalTowerLibrary.Count;
			// For example, 3 lovers out of 10 gives "3/10".
			totalNumLabel.Text = string.Format("{0:D}/{1:D}", count, totalNum);
		}

		// Avatar ---------------------------------------------
		if (noneLabel != null) {

			if (count == 0) {

				noneLabel.Text = LanguageLibrary.GetText("NoneLoverLabel");
				// Hide(false) shows the label.
				noneLabel.Hide(false);

			} else {

				noneLabel.Hide(true);
			}
		}

		if (viewCamera != null) {
			viewCamera.enabled = true;
		}

		isInit = true;
	}
		
	void CallCrazyMenuList()
	{
		Close();
		UIController.Instance.CallMenu("CmListMenuPanel");
	}
	
	public override void Close()
	{
		viewCamera.enabled = false;

		uiScrollList.ClearList(true);
		uiScrollList.gameObject.active = false;
		
		isInit = false;
	}
	public override void End()
	{
		Close();
	}
}
