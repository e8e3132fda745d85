using System;
using System.Collections;
using UnityEngine;

// Friends and save files: the SaveFileManager, the friend list and SNS friend list panels, the
// "FriendTower" row prefab, and level 5 (a friend's tower).
public static class FriendScene
{
	public static void Build( GameObject root )
	{
		Host.RegisterResource( "FriendTower", FriendTowerPrefab() );
		Host.RegisterLevel( 5, BuildFriendTowerLevel );

		SaveFiles();

		GameObject ui = GameObject.Find( "/UIController" );

		GameObject friends = SceneKit.Child( ui, "FriendTowerMenuPanel" );
		UIFriendTowerMenuController menu = friends.AddComponent<UIFriendTowerMenuController>();
		SceneKit.Label( friends, "Base/Title/TitleLabel" );
		SceneKit.Button( friends, "Base/Button/NextButton" );
		menu.FriendTowerList = SceneKit.Add<UIScrollList>( friends, "UIListView/FriendTowerList" );
		menu.noneLabel = SceneKit.Label( friends, "UIListView/NoneLabel" );

		GameObject list = SceneKit.Child( ui, "AddAvatarListPanel" );
		list.AddComponent<UIAddAvatarListController>().tapSE = SceneKit.Clip( "se_button" );
		SceneKit.Add<UIScrollList>( list, "UIListView/FriendList" );
		SceneKit.Label( list, "UIListView/NoFriendLabel" );
		SceneKit.Button( list, "Base/TwitterButton", null, null, "Twitter" );
		SceneKit.Button( list, "Base/FacebookButton", null, null, "Facebook" );
		SceneKit.Button( list, "Base/NextButton", null, null, ">" );
		SceneKit.Button( list, "Base/BackButton", null, null, "<" );
		SceneKit.Button( list, "Base/SNSLoginButton", null, null, "Login" ).gameObject.AddComponent<UISNSLoginButton>();
		SceneKit.Label( list, "Base/Title/AddFriendLabel" );
	}

	// the save files' manager, with the host's entry points for its callers outside the scripts
	static void SaveFiles()
	{
		// the manager lists Database/ when it wakes
		System.IO.Directory.CreateDirectory( Application.persistentDataPath + "/Database" );
		GameObject save = SceneKit.Child( null, "SaveFileManager" );
		save.AddComponent<SaveFileManager>();
		save.AddComponent<SaveFileHost>();
	}

	// a list row: NameLabel, Thumbnail; the tap goes to FriendTowerController
	static GameObject FriendTowerPrefab()
	{
		GameObject prefab = Host.NewPrefab( "FriendTower" );
		prefab.AddComponent<UIListButton>();
		prefab.AddComponent<FriendTowerController>();
		SceneKit.Label( prefab, "NameLabel" );
		SceneKit.Add<MeshRenderer>( prefab, "Thumbnail" );
		return prefab;
	}

	// level 5: the friend's tower, read from DatabaseTemp/
	static void BuildFriendTowerLevel()
	{
		SaveFiles();
		GameObject tower = SceneKit.Child( null, "DisplayFriendTower" );
		SceneKit.Label( tower, "Base/TitleLabel" );
		SceneKit.Button( tower, "Base/BackButton", null, null, "Back" );
		SceneKit.Child( tower, "Floors" );
		tower.AddComponent<DisplayFriendTower>();
	}
}

// The host's entry points of the save files (callers outside the scripts), for `send`:
// Upload, Download [CTID] (the server's save of CTID, default the player's, replaces the save),
// Retry GENERATION, Info. SaveFileManager's own RemoveBackupData is sent to it directly.
public class SaveFileHost : MonoBehaviour
{
	IEnumerator Upload()
	{
		yield return StartCoroutine( SaveFileManager.Instance.UploadSaveFile( false ) );
		Debug.Log( "LastUploadTime " + PlayerPrefs.GetString( "LastUploadTime" ) );
	}

	IEnumerator Download()
	{
		return Download( CrazyTowerDatabaseHelper.Instance.SelectGUID() );
	}

	IEnumerator Download( string ctid )
	{
		WWW response = new WWW( Constants.URLs.visit_friend_url + ctid + "&version=" + CrazyTowerDatabaseHelper.ApplicationVersion );
		yield return response;
		Debug.Log( "Download " + ctid + ": " + ( response.error ?? response.size + " bytes" ) );
		SaveFileManager.Instance.ReplaceSavedFile( response );
	}

	void Retry( string generation )
	{
		SaveFileManager.Instance.RetryGameInstance( int.Parse( generation ) );
	}

	void Info()
	{
		DateTime[] times = SaveFileManager.Instance.GetSavedFileInfo();
		for( int i = 0; i < times.Length; i++ ) {
			Debug.Log( "outputFiles_" + i + ".zip: " + ( times[i] == DateTime.MinValue ? "none" : times[i].ToString( "s" ) ) );
		}
	}
}
