using UnityEngine;

/// <summary>
/// A menu's picture of an avatar: a copy of the resident as it looks now, or, for an avatar
/// without a live object (a lover or VIP of the VIP table), drawn from its record.
/// </summary>
public class UIAvatar : MonoBehaviour
{
	AvatarController ctrl;

	public AvatarController avatar
	{
		get { return ctrl; }
	}

	// isCopy false draws from the record even when the avatar is in the tower
	public void Setting( string avatarId, string animName = "wait", bool isCopy = true )
	{
		DeleteObject();
		AvatarData data = AvatarManager.GetAvatarData( avatarId ) ?? VIPLibrary.GetData( avatarId );
		if( data == null ) {
			return;
		}
		GameObject obj = Instantiate( AvatarManager.Instance.avatarPrefab ) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		ctrl = obj.GetComponent<AvatarController>();
		ctrl.Setup( avatarId, data, false, "UIComponent" );
		AvatarController src = isCopy ? AvatarManager.GetAvatarController( avatarId ) : null;
		if( src != null ) {
			ctrl.CopyAvatar( src );
		}
		else {
			ctrl.BuildAvatar( data, true );
		}
		ctrl.PlayAnimation( animName, false, 1f, WrapMode.Loop );
	}

	public void DeleteObject()
	{
		if( ctrl != null ) {
			Destroy( ctrl.gameObject );
			ctrl = null;
		}
	}
}
