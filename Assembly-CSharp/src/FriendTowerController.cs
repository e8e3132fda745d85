using System.Collections;
using UnityEngine;

/// <summary>
/// One row of a friend list (prefab "FriendTower": NameLabel, Thumbnail). A tap starts the
/// screen's TapListener with the row's index.
/// </summary>
public class FriendTowerController : MonoBehaviour
{
	private int index;
	private MonoBehaviour parent;

	/// <summary>
	/// A friend of the game's server: "12F  Name".
	/// </summary>
	public void InitSetting( int index, FriendTowerData data, MonoBehaviour parent )
	{
		string friendName = string.IsNullOrEmpty( data.FriendName ) ? "フレンド" : data.FriendName;
		Setting( index, parent, data.FloorNum.ToString() + "F  " + friendName );
	}

	/// <summary>
	/// An SNS friend that can become a resident: the friend's name.
	/// </summary>
	public void SettingAvatar( int index, FriendTowerData data, MonoBehaviour parent )
	{
		Setting( index, parent, !string.IsNullOrEmpty( data.TwitterId ) ? data.TwitterName : data.FacebookName );
	}

	/// <summary>
	/// Shows the friend's picture (the stand-in has no art: the thumbnail turns from black to
	/// white).
	/// </summary>
	public IEnumerator SettingAvatarThumbnail( int index, string snsId )
	{
		yield return null;
		if( this.index == index && !string.IsNullOrEmpty( snsId ) ) {
			transform.Find( "Thumbnail" ).GetComponent<MeshRenderer>().material.color = Color.white;
		}
	}

	private void Setting( int index, MonoBehaviour parent, string text )
	{
		this.index = index;
		this.parent = parent;
		transform.Find( "NameLabel" ).GetComponent<SpriteText>().Text = text;
		UIButton button = GetComponent<UIButton>();
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "Tap";
	}

	private void Tap()
	{
		if( parent != null ) {
			parent.StartCoroutine( "TapListener", index );
		}
	}
}
