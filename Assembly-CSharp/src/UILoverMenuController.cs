/*
 * Fills a detail panel for the avatar whose id UIController.Instance.AvatarId holds. It uses the
 * matching tower's TowerId as the panel number, fills each text by its GameObject name, and passes
 * the id to the UIAvatar. Close and End both delete the avatar object.
 */
using UnityEngine;

public class UILoverMenuController : UISubController {

	[SerializeField]public UIAvatar uiAvatar;
	[SerializeField]public SpriteText[] spriteTexts;
	[SerializeField]public UIButton button;
	[SerializeField]public tk2dSprite frameSprite;
	
	// Use this for initialization
	public override void Init()
	{
		string avatarId = UIController.Instance.AvatarId;

		AvatarData data = AvatarManager.GetAvatarData(avatarId);
		if (data == null) {
			Debug.LogError("Missing Avatar: " + avatarId);
			// The texts and the avatar are left as they were.
			return;
		}

		// Title
		int id = 0;
		RivalTowerData towerData = RivalTowerLibrary.GetDataForTreasureName(avatarId);
		if (towerData != null) {
			id = towerData.TowerId;
		}

		foreach(SpriteText spriteText in spriteTexts) {
			if (spriteText != null)
			{
				string str = string.Empty;
				switch(spriteText.name) {
				case "PanelName":
					// D2 pads to two digits, so id 7 shows as "No.07".
					str = string.Format("No.{0:D2} {1:S}", 
					                    id, 
					                    data.AvatarName);
					break;
				case "LoverInformation":
					// The avatar id doubles as the language key for the description.
					str = LanguageLibrary.GetText(avatarId);
					break;
				default:
					// Unknown names are logged and their text is set empty.
					Debug.LogError("Missing " + spriteText.name);
					break;
				}
				spriteText.Text = str;
			}
		}

		// Avatar ---------------------------------------------
		if (uiAvatar != null) {
			uiAvatar.Setting(avatarId);
		}
	}
	public override void Close()
	{
		if (uiAvatar != null) {
			uiAvatar.DeleteObject();
		}
	}
	public override void End()
	{
		Close();
	}
}
