using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches the Twitter followers and Facebook friends that can still become residents into
/// BriterenSNSConst and hands them to the friend list screen; makes the resident for a friend.
/// </summary>
public class SNSController : MonoBehaviour
{
	static SNSController self = null;

	// followers fetched per page, one page of the friend list
	const int FOLLOWERS_PER_PAGE = 10;

	public static bool IsFacebookSelected;

	public bool IsTwitterTransactioning;

	public static SNSController Instance {
		get {
			if( self == null ) {
				self = new GameObject( "SNSController" ).AddComponent<SNSController>();
			}
			return self;
		}
	}

	// a new scene fetches its friends anew
	void Awake()
	{
		if( self == null ) {
			self = this;
		}
		BriterenSNSConst.TwitterFollowers.Clear();
		BriterenSNSConst.FacebookFriends.Clear();
		BriterenSNSConst.KeepSNSFriends();
	}

	public void StartTwitterTransaction( int page )
	{
		if( IsTwitterTransactioning ) {
			return;
		}
		IsTwitterTransactioning = true;
		StartCoroutine( TwitterTransaction( page ) );
	}

	public void StartFacebookTransaction( int page )
	{
		StartCoroutine( FacebookTransaction() );
	}

	private IEnumerator TwitterTransaction( int page )
	{
		yield return null;
		// no session: an empty list, the screen then offers the log-in
		Dictionary<string, string> followers = TwitterAndroid.isLoggedIn() ? TwitterAndroid.getFollowers() : new Dictionary<string, string>();
		if( followers == null ) {
			IsTwitterTransactioning = false;
			NetworkError();
			yield break;
		}
		List<string> usable = Usable( followers );
		BriterenSNSConst.TotalUsableTwitterFollowersNo = usable.Count;
		// page 0 starts over, later pages are added to the pages already fetched
		if( page == 0 ) {
			BriterenSNSConst.TwitterFollowers.Clear();
		}
		for( int i = page * FOLLOWERS_PER_PAGE; i < usable.Count && i < ( page + 1 ) * FOLLOWERS_PER_PAGE; i++ ) {
			BriterenSNSConst.TwitterFollowers[usable[i]] = followers[usable[i]];
		}
		BriterenSNSConst.KeepSNSFriends();
		BriterenSNSConst.IsFromAvatarAddition = false;
		if( UIAddAvatarListController.Instance != null ) {
			UIAddAvatarListController.Instance.BeginToDisplayTwitterList();
		}
	}

	private IEnumerator FacebookTransaction()
	{
		yield return null;
		Dictionary<string, string> friends = FacebookAndroid.isSessionValid() ? FacebookAndroid.getFriends() : new Dictionary<string, string>();
		if( friends == null ) {
			NetworkError();
			yield break;
		}
		// all friends at once
		BriterenSNSConst.FacebookFriends.Clear();
		foreach( string id in Usable( friends ) ) {
			BriterenSNSConst.FacebookFriends[id] = friends[id];
		}
		BriterenSNSConst.KeepSNSFriends();
		BriterenSNSConst.IsFromAvatarAddition = false;
		if( UIAddAvatarListController.Instance != null ) {
			UIAddAvatarListController.Instance.BeginToDisplayFacebookList();
		}
	}

	// friends that are not residents yet, in the network's order
	private static List<string> Usable( Dictionary<string, string> friends )
	{
		List<string> ids = new List<string>();
		foreach( string id in friends.Keys ) {
			if( AvatarManager.GetAvatarData( id ) == null ) {
				ids.Add( id );
			}
		}
		return ids;
	}

	private void NetworkError()
	{
		if( UIAddAvatarListController.Instance != null ) {
			UIAddAvatarListController.Instance.PushNetworkErrorAlert();
		}
	}

	/// <summary>
	/// After a log-in from the add-resident screens, the friend list of that network opens.
	/// </summary>
	public void LoggedIn( bool isFacebook )
	{
		IsFacebookSelected = isFacebook;
		UIAddAvatarListController list = UIAddAvatarListController.Instance;
		if( list != null && list.gameObject.active ) {
			// the list screen reads the session in Init
			list.Close();
			list.Init();
		}
		else if( BriterenSNSConst.IsFromAvatarAddition ) {
			UIController.Instance.CallMenu( "AddAvatarListPanel", UIController.Instance.CurrentID, true, false, true );
		}
	}

	/// <summary>
	/// A resident for the SNS friend snsId of the selected network, named after the friend; null
	/// when the friend is not in the fetched list.
	/// </summary>
	public static AvatarData GenerateSNSAvatar( AvatarController controller, string snsId )
	{
		Dictionary<string, string> friends = IsFacebookSelected ? BriterenSNSConst.FacebookFriends : BriterenSNSConst.TwitterFollowers;
		if( !friends.ContainsKey( snsId ) ) {
			return null;
		}
		// the same odds as AvatarManager's residents: 1 in 5 gender 1, else 2 or 3
		int rate = Random.Range( 1, 100 );
		int gender = rate < 20 ? 1 : ( rate < 60 ? 2 : 3 );
		AvatarData data = new AvatarData();
		AvatarBodyData body = (AvatarBodyData)AvatarPartsManager.Instance.RandomParts( 2, gender, true );
		AvatarHeadData head = (AvatarHeadData)AvatarPartsManager.Instance.RandomParts( 1, gender, true );
		data.InitSetting();
		data.Setup( body );
		data.HeadId = head.Id;
		data.AvatarId = body.Id;
		controller.BuildAvatar( data, false );
		data.DressColor = controller.DressColor;
		data.AvatarNameJ = friends[snsId];
		data.AvatarNameE = friends[snsId];
		if( IsFacebookSelected ) {
			data.FacebookId = snsId;
		}
		else {
			data.TwitterId = snsId;
		}
		return data;
	}
}
