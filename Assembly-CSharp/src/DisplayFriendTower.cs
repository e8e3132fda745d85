using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CrazyTowerDatabase;
using GameTables;

/// <summary>
/// Level 5: the friend's tower read from DatabaseTemp/ (Base/TitleLabel, Base/BackButton, and one
/// label a floor under Floors). Back returns to the player's tower.
/// </summary>
public class DisplayFriendTower : MonoBehaviour
{
	// set when going back, read once by the friend menu
	public static bool IsFromFriendTower = false;

	void Start()
	{
		// the friend's files were just replaced, so the database is opened anew
		DatabaseFactory.CloseFriendDatabase();
		MiscellEntity miscell = MiscellEntityManager.GetFriendEntity();
		string towerName = string.Empty;
		if( miscell != null ) {
			towerName = !string.IsNullOrEmpty( miscell.user_name ) ? miscell.user_name : miscell.tower_code;
			// else the name in the player's friend list
			if( string.IsNullOrEmpty( towerName ) && UIFriendTowerMenuController.FriendTowerDataList != null ) {
				FriendTowerData friend = UIFriendTowerMenuController.FriendTowerDataList.Find( f => f.FriendUid == miscell.user_uid );
				towerName = friend != null ? friend.FriendName : string.Empty;
			}
		}
		transform.Find( "Base/TitleLabel" ).GetComponent<SpriteText>().Text = towerName;

		bool isJapanese = LibraryManager.IsJapanese;
		List<AvatarEntity> avatars = AvatarEntityManager.GetFriendEntities();
		Transform floors = transform.Find( "Floors" );
		foreach( FloorEntity floor in DatabaseFactory.GetFriendInstance().Cast<FloorEntity>().OrderBy( f => f.floor_seq ) ) {
			int floorNo = FloorManager.FloorOffset + floor.floor_seq;
			List<string> names = new List<string>();
			foreach( AvatarEntity avatar in AvatarEntityManager.GetFriendResidents( floorNo ).Concat( avatars.Where( a => a.work_floor == floorNo ) ) ) {
				names.Add( isJapanese ? avatar.avatar_name_j : avatar.avatar_name_e );
			}
			ShopData shop = ShopLibrary.GetData( floor.floor_id ?? string.Empty );
			string shopName = floor.floor_seq == 0 ? LanguageLibrary.GetText( "EntranceLabel" ) : ( isJapanese ? shop.nameJp : shop.nameEn );
			string text = ( floor.floor_seq + 1 ) + "F  " + ( string.IsNullOrEmpty( shopName ) ? floor.floor_id : shopName );
			if( names.Count > 0 ) {
				text += "  (" + string.Join( ", ", names.ToArray() ) + ")";
			}
			GameObject label = new GameObject( string.Format( "Floor{0:D2}", floor.floor_seq ) );
			label.transform.parent = floors;
			label.AddComponent<SpriteText>().Text = text;
		}

		UIButton back = transform.Find( "Base/BackButton" ).GetComponent<UIButton>();
		back.scriptWithMethodToInvoke = this;
		back.methodToInvoke = "Back";
	}

	private void Back()
	{
		DatabaseFactory.CloseFriendDatabase();
		if( SaveFileManager.Instance != null ) {
			SaveFileManager.Instance.RemoveFriendData();
		}
		IsFromFriendTower = true;
		Application.LoadLevel( 4 );
	}
}
