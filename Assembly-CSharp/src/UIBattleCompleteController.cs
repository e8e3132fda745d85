/*
 * Fills the reward panel for the captured lover. Init takes the tower's treasure image name as the
 * avatar id and text key, fills each label chosen by its object name, and plays a sound; Close
 * removes the avatar.
 */
using UnityEngine;

public class UIBattleCompleteController : UISubController
{
	public UIButton nextBtn;
	public SpriteText[] lbList;
	public UIAvatar loverAvatar;

	public AudioClip seGetLover;

	public override void Init()
	{
		int towerId = 1;		// 練習用
		RivalTowerData rtd = RivalTowerLibrary.GetData( towerId);
		string avatarId = rtd.GetTreasureImageName();

		if ( null != loverAvatar)
			loverAvatar.Setting( avatarId, "wait", false);

		foreach ( SpriteText lb in lbList) {
			if ( null != lb) {
				string txt = string.Empty;
				switch ( lb.name) {
				case "LoverName":
					AvatarData ad = VIPLibrary.GetData( avatarId);
					string lbLoverNo = LanguageLibrary.GetText( "LoverNo");
					// LoverNo is a format string that takes the tower id, and the avatar name is
					// appended after it.
					txt = string.Format( lbLoverNo, rtd.TowerId);
					txt += ad.AvatarName;
					break;
				case "LoverInfo":
					txt = LanguageLibrary.GetText( avatarId);
					break;
				case "ResultLabel":
					txt = LanguageLibrary.GetText( "AttackComp");
					txt += LanguageLibrary.GetText( "LoverGetLabel");
					break;
				default:
					Debug.LogWarning( "Missing " + lb.name);
					break;
				}

				// Labels with unknown names leave txt empty and keep the text they already show.
				if ( string.Empty != txt)
					lb.Text = txt;
			}
		}

		rtd = null;

		if ( null != seGetLover)
			BriterenSoundManager.playSe( seGetLover);
	}
	
	public override void Close()
	{
		if ( null != loverAvatar)
			loverAvatar.DeleteObject();
	}

	public override void End()
	{
		Close();
	}
}
