/*
 * Lists every avatar in a scrolling menu as a candidate clerk for the current floor, ordered by
 * skill in that floor's industry. Init picks the industry from the floor data, using Food when
 * there is no data. It then highlights the matching sort button, sorts the avatars and starts
 * MakeList, which adds one list item every 0.1 seconds. The sort buttons call SortFood,
 * SortEntertainment, SortService or SortRetail by name; each of these re-sorts, clears and
 * rebuilds the list, then updates the buttons. Close stops the build, clears the items and the
 * avatar list, and disables the list camera.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIClerkMenuController : UISubController
{
	public UICustomScrollList uiScrollList;
	public UIStateToggleBtn[] buttons;

	public SpriteText noneLabel;
	public SpriteText numberLabel;

	public AudioClip seButton;

	Camera viewCamera;

	int mFloor;
	/// <summary>
	/// Filled by Init and emptied only by Close, so Close must run before the next Init or avatars
	/// would be listed twice.
	/// </summary>
	System.Collections.ArrayList mDataList = new System.Collections.ArrayList();
	/// <summary>
	/// True while the scroll list is empty and MakeList may fill it; MakeList sets it false when it
	/// finishes and ClearList sets it back to true.
	/// </summary>
	bool isClearList = true;

	AvatarSortClass comparer = new AvatarSortClass();

	/// <summary>
	/// Orders avatars by descending skill in industryType, using Food for any other value. On equal
	/// skill, an avatar whose favorite industry matches gains one point: Food 5 vs 5, with only the
	/// second favoring Food, becomes 5 vs 6, so the second comes first. When exactly one avatar is
	/// jobless, it gets one more than the other, so jobless avatars sort ahead of employed ones;
	/// two jobless avatars compare by skill.
	/// </summary>
	class AvatarSortClass : IComparer
	{//AvatarSortClass
		public int industryType;
	    public int Compare(object x, object y)
		{
			AvatarData preAD = (AvatarData)x;
			AvatarData nextAD = (AvatarData)y;

			int preValue = 0;
			int nextValue = 0;
			switch (industryType) {
				case (int)FloorData.EIndustryType.eFood:
					preValue = preAD.Food;
					nextValue = nextAD.Food;
					break;
				case (int)FloorData.EIndustryType.eEntertainment:
					preValue = preAD.Entertainment;
					nextValue = nextAD.Entertainment;
					break;
				case (int)FloorData.EIndustryType.eService:
					preValue = preAD.Service;
					nextValue = nextAD.Service;
					break;
				case (int)FloorData.EIndustryType.eRetail:
					preValue = preAD.Retail;
					nextValue = nextAD.Retail;
					break;
				default:
					preValue = preAD.Food;
					nextValue = nextAD.Food;
					break;
			}
			if (preValue == nextValue) {
				if (preAD.FavoriteIndustry == industryType) {
					preValue++;
				}
				if (nextAD.FavoriteIndustry == industryType) {
					nextValue++;
				}
			}

			if ((preAD.IsJobless() == false) || (nextAD.IsJobless() == false)) {
				if (preAD.IsJobless() == true) {
					preValue = nextValue + 1;
				}
				if (nextAD.IsJobless() == true) {
					nextValue = preValue + 1;
				}
			}

			// Returning 1 puts x after y and -1 puts it before, which gives the descending order.
			int ret = 1;
			if (preValue > nextValue) {
				ret = -1;
			} else if (preValue == nextValue) {
				ret = 0;
			}

			return ret;
	    }
	}//AvatarSortClass

	protected override void CheckTutorial()
	{
		if (TutorialManager.Instance != null) {
			// The clerk tutorial starts only when the store tutorial was the active help and the
			// clerk tutorial is not yet finished.
			if (TutorialManager.Instance.IsCurrentHelp("t_Store") == true) {
				TutorialManager.Instance.EndTutorial();
				if (TutorialManager.IsFinish("t_Clerk") == false) {
					TutorialManager.Instance.StartTutorial("t_Clerk", markObject);
				}
			}
		}
	}

	void SetupButton(int industryType)
	{
		foreach (UIStateToggleBtn button in buttons) {
			if (button != null) {
				button.scriptWithMethodToInvoke = this;
				// Each button invokes the Sort method named after it, so a button named Food calls
				// SortFood.
				button.methodToInvoke = "Sort" + button.name;
				int state = 0;
				switch (industryType)
				{
				case (int)FloorData.EIndustryType.eFood: if (button.name == "Food") { state = 1; } break;
				case (int)FloorData.EIndustryType.eEntertainment: if (button.name == "Entertainment") { state = 1; } break;
				case (int)FloorData.EIndustryType.eService: if (button.name == "Service") { state = 1; } break;
				case (int)FloorData.EIndustryType.eRetail: if (button.name == "Retail") { state = 1; } break;
				default: if (button.name == "Food") { state = 1; } break;
				}
				button.SetToggleState(state);
				// The selected button loses its collider so it cannot be pressed again;
				// ResetButtonState keeps this rule after each sort.
				button.collider.enabled = (state == 0) ? true : false;
			}
		}
	}

	public override void Init()
	{
		if (uiScrollList == null) {
			return ;
		}

		/* Reset markObject */
		markObject = null;

		mFloor = UIController.Instance.CurrentID;

		int industryType = (int)FloorData.EIndustryType.eFood;
		FloorData data = FloorManager.GetFloorData(mFloor);
		if (data != null) {
			industryType = data.IndustryType;
		}

		// Setup Button
		SetupButton(industryType);

		viewCamera = UIController.Instance.UIScrollViewCamera;
		if (viewCamera != null) {
			// Fixes the scroll camera's viewport to the band between 17% and 79% of the screen
			// height.
			viewCamera.orthographicSize = 0.62f;
			viewCamera.rect = new Rect(0f,0.17f,1f,0.62f);
			uiScrollList.renderCamera = viewCamera;
		}

		foreach (AvatarData avatarData in AvatarManager.AvatarDataList.Values) {
			if (avatarData != null) {
				mDataList.Add(avatarData);
			}
		}

		comparer.industryType = industryType;
		mDataList.Sort(comparer);
		// Started by name so that ClearList can stop it with StopCoroutine by the same name.
		StartCoroutine("MakeList");

		if (noneLabel != null) {
			// Checks mDataList, which is already filled here, rather than the items that MakeList
			// adds later.
			if (mDataList.Count == 0) {
				noneLabel.Text = LanguageLibrary.GetText("NoneClerkLabel");
				noneLabel.Hide(false);
			} else {
				noneLabel.Hide(true);
			}
		}

		if (viewCamera != null) {
			viewCamera.enabled = true;
		}
		isInit = true;
	} // Init

	public override void Close()
	{
		popup.Hide(true);

		if (viewCamera != null) {
			viewCamera.enabled = false;
		}
		ClearList();
		mDataList.Clear();
		isInit = false;
	}

	public override void End()
	{
		Close();
	}

	IEnumerator MakeList()
	{
		// Runs only after a clear; once it has finished, starting it again adds nothing until
		// ClearList runs.
		if (isClearList == true) {
			int max = mDataList.Count;
			if (numberLabel != null) {
				numberLabel.Text = max.ToString();
			}
			for (int i=0; i < max; i++) {
				AvatarData avatarData = (AvatarData)mDataList[i];
				if (avatarData != null) {
					GameObject obj = Instantiate(poolPrefab) as GameObject;
					if (obj != null) {
						uiScrollList.AddItem(obj);

						UIAvatarItemMenu item = obj.GetComponent<UIAvatarItemMenu>();
						if (item != null) {
							// Passes the item its index, this controller, the avatar's key and the
							// floor id.
							item.Setting(i, this, avatarData.DataKey, mFloor, true);
						}

						// The first avatar's item becomes the tutorial mark.
						if (i == 0) {
							markObject = obj;
						}
					}
				}
				// Waits 0.1 seconds after each entry, so 20 avatars take about two seconds to
				// appear.
				yield return new WaitForSeconds(0.1f);
			}
			isClearList = false;
		}
		yield return null;
	} // MakeList()

	void ClearList()
	{
		// Stopping first keeps a running MakeList from adding items to the list being cleared.
		StopCoroutine("MakeList");
		isClearList = true;
		uiScrollList.ClearList(true);
	}

	public void EnableListCamera()
	{
		uiScrollList.renderCamera.enabled = true;
	}

	public void DisableListCamera()
	{
		uiScrollList.renderCamera.enabled = false;
	}

	void SortEntertainment()
	{
		comparer.industryType = (int)FloorData.EIndustryType.eEntertainment;
		mDataList.Sort(comparer);
		ClearList();
		StartCoroutine("MakeList");
		ResetButtonState("Entertainment");
	}

	void SortFood()
	{
		comparer.industryType = (int)FloorData.EIndustryType.eFood;
		mDataList.Sort(comparer);
		ClearList();
		StartCoroutine("MakeList");
		ResetButtonState("Food");
	}

	void SortService()
	{
		comparer.industryType = (int)FloorData.EIndustryType.eService;
		mDataList.Sort(comparer);
		ClearList();
		StartCoroutine("MakeList");
		ResetButtonState("Service");
	}

	void SortRetail()
	{
		comparer.industryType = (int)FloorData.EIndustryType.eRetail;
		mDataList.Sort(comparer);
		ClearList();
		StartCoroutine("MakeList");
		ResetButtonState("Retail");
	}

	/// <summary>
	/// Restores every other button to its default state and makes it pressable, leaves the named
	/// one unpressable, then plays the button sound.
	/// </summary>
	void ResetButtonState(string _name)
	{
		foreach (UIStateToggleBtn button in buttons) {
			if (button != null) {
				if (button.name != _name) {
					button.SetToggleState(button.defaultState);
					button.collider.enabled = true;
				} else {
					button.collider.enabled = false;
				}
			}
		}
		BriterenSoundManager.playSe(seButton, 1f, 1f, false);
	}
} // End of UIClerkMenuController class
