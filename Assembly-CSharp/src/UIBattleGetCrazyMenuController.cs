/*
 * Shows the crazy-menu item won in a battle. Init reads the item index, looks up the tower data
 * and the matching shop, fills the icon, labels and shop sprite, and points the button at
 * EndPanel, which closes the panel.
 */
using UnityEngine;

public class UIBattleGetCrazyMenuController : UISubController
{
	public UIButton button;
	public tk2dSprite cmIcon;
	public SpriteText cmNameLabel;
	public tk2dSprite shopSprite;
	public SpriteText shopNameLabel;
	public SpriteText resultLabel;

	public AudioClip getItemSe;
	
	public override void Init()
	{
		int itemIndex = BattleController.Instance.GetCrazyMenu;
		// A negative index means no item was won, so the menu closes without any setup.
		if ( 0 > itemIndex) {
			UIController.Instance.EndMenu( -1);
			return;
		}

		int towerId = 1;		// 練習用
		RivalTowerData rtd = RivalTowerLibrary.GetData( towerId);
		if ( null == rtd) {
			Debug.LogError( "None RivalTowerData: " + towerId);
			return;
		}

		if ( null != resultLabel) {
			string lbFmt = LanguageLibrary.GetText( "BrWinText");
			resultLabel.Text = string.Format( lbFmt, rtd.GetName());
		}

		// The item index selects the English name that is used to find the shop entry.
		ShopData shopData = ShopLibrary.GetDataForCrazyMenuName( rtd.cmNameEn[ itemIndex]);

		if ( null != cmIcon) {
			cmIcon.Hide( false);
			cmIcon.spriteId = cmIcon.GetSpriteIdByName( shopData.GetGoodsImageName( 3));
		}

		if ( null != cmNameLabel)
			cmNameLabel.Text = rtd.GetCrazyMenuName( itemIndex);

		if ( null != shopSprite) {
			shopSprite.Hide( false);
			tk2dSpriteCollectionData scd = FloorManager.Instance.GetFloorSpriteCollection( shopData.spriteCollectionName);
			// The collection is switched first so that the name lookup on the next line searches
			// the shop's floor collection.
			shopSprite.SwitchCollectionAndSprite( scd, 0);
			shopSprite.spriteId = shopSprite.GetSpriteIdByName( shopData.id);
		}

		if ( null != shopNameLabel) {
			shopNameLabel.Text = shopData.GetName();
		}

		if ( null != button)
			button.methodToInvoke = "EndPanel";

		if ( null != getItemSe)
			BriterenSoundManager.playSe( getItemSe);
	}

	private void EndPanel()
	{
		EndMenu();
	}
}
