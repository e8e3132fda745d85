using System.Collections.Generic;

/// <summary>
/// SNS friends fetched by SNSController (id -> name), usable as residents, with a copy of the last
/// fetch that RestoreSNSFriends puts back.
/// </summary>
public class BriterenSNSConst
{
	public static Dictionary<string, string> TwitterFollowers = new Dictionary<string, string>();
	public static Dictionary<string, string> FacebookFriends = new Dictionary<string, string>();

	static Dictionary<string, string> lastTwitterFollowers = new Dictionary<string, string>();
	static Dictionary<string, string> lastFacebookFriends = new Dictionary<string, string>();

	// the fetch was started from the add-resident menu
	public static bool IsFromAvatarAddition;

	// followers not yet residents, over all pages
	public static int TotalUsableTwitterFollowersNo;

	public static int GetTwitterFollowersNum()
	{
		return CountUsable( TwitterFollowers );
	}

	public static int GetFacebookFriendsNum()
	{
		return CountUsable( FacebookFriends );
	}

	// friends in the list that are not residents yet
	static int CountUsable( Dictionary<string, string> friends )
	{
		int count = 0;
		foreach( string id in friends.Keys ) {
			if( AvatarManager.GetAvatarData( id ) == null ) {
				count++;
			}
		}
		return count;
	}

	// keeps the fetched lists for RestoreSNSFriends
	public static void KeepSNSFriends()
	{
		lastTwitterFollowers = new Dictionary<string, string>( TwitterFollowers );
		lastFacebookFriends = new Dictionary<string, string>( FacebookFriends );
	}

	// puts back a list emptied since the last fetch
	public static void RestoreSNSFriends()
	{
		if( TwitterFollowers.Count == 0 ) {
			foreach( KeyValuePair<string, string> pair in lastTwitterFollowers ) {
				TwitterFollowers.Add( pair.Key, pair.Value );
			}
		}
		if( FacebookFriends.Count == 0 ) {
			foreach( KeyValuePair<string, string> pair in lastFacebookFriends ) {
				FacebookFriends.Add( pair.Key, pair.Value );
			}
		}
	}
}
