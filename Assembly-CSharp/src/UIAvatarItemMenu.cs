using UnityEngine;

/// <summary>
/// One resident in a list: its picture, name, skills (food, entertainment, service, retail) and
/// a mark when employed. A tap opens the resident in the flat menu (an empty bed opens the add
/// menu), hires it in the clerk menu, or opens the lover in the lover list.
/// </summary>
public class UIAvatarItemMenu : MonoBehaviour
{
	public UIButton button;
	public UIAvatar uiAvatar;
	public SpriteText nameLabel;
	public SpriteText paramLabel;
	public tk2dSprite workIcon;

	int index;
	MonoBehaviour parent;
	string avatarId = string.Empty;
	int floor = -1;

	public string AvatarId
	{
		get { return avatarId; }
	}

	public void Setting( int index, MonoBehaviour parent, string avatarId, int floor = -1, bool isParam = false )
	{
		this.index = index;
		this.parent = parent;
		this.avatarId = avatarId ?? string.Empty;
		this.floor = floor;
		if( button != null ) {
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "TapItem";
			button.controlIsEnabled = true;
			button.Hide( false );
		}
		AvatarData data = AvatarManager.GetAvatarData( this.avatarId );
		if( nameLabel != null ) {
			nameLabel.Text = data != null ? data.AvatarName : string.Empty;
		}
		if( paramLabel != null ) {
			paramLabel.Text = ( data != null && isParam ) ? string.Format( "{0} {1} {2} {3}", data.Food, data.Entertainment, data.Service, data.Retail ) : string.Empty;
		}
		if( workIcon != null ) {
			workIcon.Hide( data == null || data.IsJobless() );
		}
		if( uiAvatar != null ) {
			if( data != null ) {
				uiAvatar.Setting( this.avatarId, "wait" );
			}
			else {
				uiAvatar.DeleteObject();
			}
		}
	}

	public void Disable()
	{
		if( button != null ) {
			button.controlIsEnabled = false;
			button.Hide( true );
		}
	}

	public void DestroyAvatar()
	{
		if( uiAvatar != null ) {
			uiAvatar.DeleteObject();
		}
	}

	void TapItem()
	{
		if( parent is UIClerkMenuController ) {
			Hire();
		}
		else if( parent is UIApartmentMenuController ) {
			if( string.IsNullOrEmpty( avatarId ) ) {
				( ( UIApartmentMenuController )parent ).AddAvatar();
			}
			else {
				parent.StartCoroutine( "SelectListItem", index );
			}
		}
		else {
			( ( UISubController )parent ).Close();
			UIController.Instance.AvatarId = avatarId;
			UIController.Instance.CallMenu( "LoverMenuPanel", 0, true, false, true );
		}
	}

	/// <summary>
	/// The resident becomes a clerk of the menu's shop floor on its first free slot (leaving any
	/// other job), goes to work there, is saved, and the menu ends. Nothing happens when the shop
	/// has no free slot.
	/// </summary>
	void Hire()
	{
		CommercialFloorData cfd = FloorManager.GetFloorData( floor ) as CommercialFloorData;
		AvatarData data = AvatarManager.GetAvatarData( avatarId );
		if( cfd == null || data == null ) {
			return;
		}
		// the last slot is the crazy menu, which has no clerk of its own
		int slot = -1;
		for( int i = 0; i < CommercialFloorData.ItemMax - 1 && slot < 0; i++ ) {
			if( !cfd.IsSetClerk( i ) ) {
				slot = i;
			}
		}
		if( slot < 0 ) {
			return;
		}
		FloorManager.SetClerk( floor, slot, avatarId );
		data.WorkIndustry = cfd.IndustryType;
		AvatarManager.ChangeFloor( avatarId, slot, FloorManager.GetFloorTransform( floor ) );
		CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo( data );
		UIController.Instance.EndMenu();
	}
}
