/*
 * Drives the build menu that chooses an industry for a new floor or for rebuilding an existing
 * one. Init reads the target floor id, enables or disables the industry buttons according to which
 * tutorial step is unfinished, and shows an alert sprite when other industries outnumber
 * apartments. Update bobs that sprite while it is visible. Decide builds or rebuilds through
 * FloorManager, closes the menu, and then shows a bonus popup, opens the rank-up menu, or reports
 * that the industry cannot be built. CheckTutorial reads the alert visibility that Init sets.
 */
using UnityEngine;
using System.Collections;

public class UIBuildMenuController : UISubController
{
	public SpriteText title;
	public tk2dSprite alertSprite;
	/// <summary>
	/// Industry buttons; Init finds the Residential and Food buttons by their GameObject names, so
	/// those names matter.
	/// </summary>
	public UIBuildButton[] buttonList = new UIBuildButton[5];

	public float speed = 0.1f;
	public float distance = 0.05f;

	/// <summary>
	/// Floor id taken from UIController.CurrentID in Init; 0 means Decide builds a new floor, and a
	/// positive id means it rebuilds that floor.
	/// </summary>
	int mFloor;

	// Industry name table (LanguageLibrary)
	string[] industryName = new string[]{
		"BuildMenuResidential",
		"BuildMenuFood",
		"BuildMenuEntertainment",
		"BuildMenuService",
		"BuildMenuRetail"
	};

	/// <summary>
	/// Resting position of the alert sprite, captured in Awake; Update offsets only its y value
	/// from here.
	/// </summary>
	Vector3 basePosition = new Vector3(0, 0, 0);

	protected override void Awake()
	{
		base.Awake();
		if (alertSprite != null) {
			basePosition = alertSprite.transform.localPosition;
		}
	}

	protected override void CheckTutorial()
	{
		if (TutorialManager.Instance != null) {
			if (TutorialManager.Instance.IsCurrentHelp("t_ApartmentA") == true) {
				TutorialManager.Instance.EndTutorial();
			}
			if (TutorialManager.Instance.IsCurrentHelp("t_BuildRestaurant") == true) {
				TutorialManager.Instance.EndTutorial();
			}

			// At most one of the two build tutorials starts per call: the restaurant step waits
			// until the apartment step is finished, and it is skipped when the avatar is not
			// normal.
			if (TutorialManager.IsFinish("t_ApartmentB") == false) {
				TutorialManager.Instance.StartTutorial("t_ApartmentB", markObject);
			} else if (TutorialManager.IsFinish("t_SelectRestaurantA") == false) {
                if (AvatarManager.IsNormalAvatar() == true)
                {
                    TutorialManager.Instance.StartTutorial("t_SelectRestaurantA", markObject);
                }
			}

			if (alertSprite.IsHidden() == false && TutorialManager.IsFinish("t_NeedApartment") == false) {
				TutorialManager.Instance.StartTutorial("t_NeedApartment", null);
			}
		}
	}

	public override void Init()
	{
		mFloor = UIController.Instance.CurrentID;

		if (title != null) {
			if (0 < mFloor) {
				title.Text = LanguageLibrary.GetText("BuildMenuTitle_REBUILD");
			} else {
				title.Text = LanguageLibrary.GetText("BuildMenuTitle_BUILD");
			}
		}

        int apartmentCount = 0;
        int totalIndustry = 0;

		markObject = null;
		foreach (UIBuildButton button in buttonList) {
			if (button != null) {
				button.Enable();
				// mb is passed to InitSetting; it becomes null only for the Food button during the
				// restaurant step when the avatar is not normal.
				MonoBehaviour mb = this;
				// While t_ApartmentB is unfinished, only Residential stays enabled and becomes the
				// tutorial mark; during t_SelectRestaurantA, only Food does; until the business
				// tutorial is finished, every button is disabled.
				if (TutorialManager.IsFinish("t_ApartmentB") == false) {
					if (button.name == "Residential") {
						markObject = button.gameObject;
					} else {
						button.Disable();
					}
				} else if (TutorialManager.IsFinish("t_SelectRestaurantA") == false) {
					if (button.name == "Food") {
						markObject = button.gameObject;
						if (AvatarManager.IsNormalAvatar() == false) {
							mb = null;
							markObject = null;
							button.Disable();
						}
					} else {
						button.Disable();
					}
				}else if(TutorialManager.IsFinishBusinessTutorial() == false){
					button.Disable();
				}
				button.InitSetting(mb);

                if (button.IndustryType == (int)FloorData.EIndustryType.eResidential)
                {
                    // Assigned rather than summed, so the apartment count comes from the
                    // residential button alone.
                    apartmentCount = button.BuildCount;
                }
                else
                {
                    totalIndustry += button.BuildCount;
                }
			}
		}

        if (alertSprite != null)
        {
            // Integer form of industry > 5/3 of apartments. For example, 3 apartments and 5 other
            // floors give 15 > 15, which is false, so the alert is hidden; a sixth floor gives 18
            // > 15 and shows it. Having no apartments always shows it.
            if ((totalIndustry * 3 > apartmentCount * 5) || (apartmentCount == 0))
            {
                alertSprite.Hide(false);
            }
            else
            {
                alertSprite.Hide(true);
            }
        }
	}

	public IEnumerator Decide(int industryType)
	{
		PopUpData data = null;
		string title = string.Empty;
		string message = string.Empty;

		// The rank is read before building so it can be compared with the rank after a new floor
		// is added.
		int preRank = GenerateFloorLibrary.GetTowerRank(FloorManager.FloorCount);

		bool isBuilt = false;
		if (mFloor == 0) {
			isBuilt = FloorManager.Instance.BuildFloor(industryType);
		} else {
			isBuilt = FloorManager.Instance.ReBuildFloor(mFloor, industryType);
		}

		if (isBuilt == true) {
			if (TutorialManager.Instance.IsCurrentHelp("t_ApartmentB") == true) {
				TutorialManager.Instance.EndTutorial();
			}
			if (TutorialManager.Instance.IsCurrentHelp("t_SelectRestaurantA") == true) {
				TutorialManager.Instance.EndTutorial();
				TutorialManager.Finish("t_BuildFloorError");
				TutorialManager.Finish("t_BuildRestaurant");
			}
			UIController.Instance.EndMenu(industryType);

			if (mFloor == 0) {
				int rank = GenerateFloorLibrary.GetTowerRank(FloorManager.FloorCount);
				// An unchanged rank shows the bonus popup with the jewel amount for the new floor
				// count; a changed rank opens the rank-up menu instead.
				if (preRank == rank) {
					data = PopUpLibrary.GetData("BuildFloorBonus");
					if (data != null) {
						title = LanguageLibrary.GetText(data.Title);
						message = string.Format(LanguageLibrary.GetText(data.Text), GenerateFloorLibrary.GetBonusJewel(FloorManager.FloorCount));
						popup.Setup(title, message, data.Icon, this, false);
						popup.No = 0;
						popup.Hide(false);
					}
				} else {
					UIController.Instance.CallMenu("RankUpMenuPanel", 0, true, false, true);
				}
			}
		} else {
			data = PopUpLibrary.GetData("BuildMaxIndustryText");
			if (data != null) {
				title = LanguageLibrary.GetText(data.Title);
				// industryType indexes industryName directly, so it must be 0 to 4 and follow the
				// order of that table.
				message = string.Format(LanguageLibrary.GetText(data.Text), LanguageLibrary.GetText(industryName[industryType]));
				popup.Setup(title, message, data.Icon, this, false);
				popup.Hide(false);
			}
		}

		// The only yield is at the end, so all the work happens on the coroutine's first step.
		yield return null;
	} // End of Decide()

	protected override void TapPopUpNextButton()
	{
		popup.Hide(true);
	}

    void Update()
    {
        if (alertSprite != null)
        {
            if (alertSprite.IsHidden() == false)
            {
                Vector3 vPos = alertSprite.transform.localPosition;
                // PingPong moves y between base and base plus distance; with the defaults of 0.1
                // and 0.05, one full rise and fall takes one second.
                vPos.y = basePosition.y + Mathf.PingPong(Time.time * speed, distance);
                alertSprite.transform.localPosition = vPos;
            }
        }
    }

} // End of UIBuildMenuController class
