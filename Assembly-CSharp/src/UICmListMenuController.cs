using UnityEngine;

/// <summary>
/// The crazy menu list: one UICrazyMenuItem row (poolPrefab) per rival tower, the count of
/// items found or placed, and the name and shop of the selected item.
/// </summary>
public class UICmListMenuController : UISubController
{
	public UIScrollList uiScrollList;
	public SpriteText totalNumLabel;
	public SpriteText itemNameLabel;
	public SpriteText shopNameLabel;
	public tk2dSprite cursor;			// marks the selected item

	private Camera viewCamera;
	private int floor;

	// the floor the list was opened from (0: none); its crazy menu is selected first
	public int Floor
	{
		get { return floor; }
	}

	public override void Init()
	{
		floor = UIController.Instance.CurrentID;
		uiScrollList.gameObject.active = true;

		viewCamera = UIController.Instance.UIScrollViewCamera;
		if( viewCamera != null ) {
			viewCamera.enabled = true;
		}

		int getNum = 0;
		int index = 0;
		foreach( RivalTowerData data in RivalTowerLibrary.dataList.Values ) {
			GameObject obj = Instantiate( poolPrefab ) as GameObject;
			uiScrollList.AddItem( obj );
			getNum += obj.GetComponent<UICrazyMenuItem>().Setup( index, data, this, uiScrollList );
			index++;
		}

		if( totalNumLabel != null ) {
			totalNumLabel.Text = string.Format( "{0:D}/{1:D}", getNum, RivalTowerLibrary.GetTotalCrazyMenuNum() );
		}
		isInit = true;
	}

	public void SetupSelectCrazyMenu( int index, string itemName, string shopName, Color color, Transform trans )
	{
		uiScrollList.SetSelectedItem( index );
		if( itemNameLabel != null ) {
			itemNameLabel.Text = itemName;
		}
		if( shopNameLabel != null ) {
			shopNameLabel.Text = shopName;
			shopNameLabel.color = color;
		}
		if( cursor != null ) {
			cursor.transform.position = trans.position;
		}
	}

	public override void Close()
	{
		if( viewCamera != null ) {
			viewCamera.enabled = false;
		}
		uiScrollList.ClearList( true );
		uiScrollList.gameObject.active = false;
		isInit = false;
	}

	public override void End()
	{
		Close();
	}
}
