/*
 * Dressing-up hub menu: Init points its buttons at this controller and shows the current avatar's
 * name and a waiting preview, each button opens the palette or a parts panel, and Close or End
 * delete the preview.
 */
using UnityEngine;

public class UIDressupMenuController : UISubController {
	public UIButton[] buttons;
	public SpriteText avatarName;
	public UIAvatar uiAvatar;
	
	public override void Init() {
		foreach(UIButton button in buttons) {
			if(button != null) {
				button.scriptWithMethodToInvoke = this;
			}
		}
		
		string avatarId = UIController.Instance.AvatarId;
		AvatarData avatarData = AvatarManager.GetAvatarData(avatarId);
		
		if(avatarName != null) {
			avatarName.Text = avatarData.AvatarName;
		}
		if(uiAvatar != null) {
			uiAvatar.Setting(avatarId, "wait");
		}
	}
	
	public override void Close() {
		if(uiAvatar != null) {
			uiAvatar.DeleteObject();
		}
	}
	
	public override void End() {
		if(uiAvatar != null) {
			uiAvatar.DeleteObject();
		}
	}
	
	public void ColorButton() {
		UIController.Instance.CallMenu("PaletteMenuPanel", 0, true, false, true);
	}
	
	public void HeadButton() {
		// The ids 1 to 4 match the parts type values UIDressupPartsController switches on: 1 head,
		// 2 body, 3 and 4 equipment.
		UIController.Instance.CallMenu("DressupPartsPanel", 1, true, false, true);
	}
	
	public void BodyButton() {
		UIController.Instance.CallMenu("DressupPartsPanel", 2, true, false, true);
	}
	
	public void AccessoriesButton() {
		UIController.Instance.CallMenu("DressupPartsPanel", 3, true, false, true);
	}
	
	public void WeaponButton() {
		UIController.Instance.CallMenu("DressupPartsPanel", 4, true, false, true);
	}

	protected override void CheckTutorial() {
		// t_ClothC starts only once t_ClothB is finished and t_ClothC is not.
		if(TutorialManager.IsFinish("t_ClothB") && !TutorialManager.IsFinish("t_ClothC")) {
			TutorialManager.Instance.StartTutorial("t_ClothC");
		}
	}
}
