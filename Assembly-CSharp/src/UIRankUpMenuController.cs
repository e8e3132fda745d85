using UnityEngine;

/// <summary>
/// RankUpMenuPanel, opened by the build menu when a new floor raises the tower's rank.
/// </summary>
public class UIRankUpMenuController : UISubController
{
	public SpriteText message;

	public override void Init()
	{
		if( message != null ) {
			int rank = GenerateFloorLibrary.GetTowerRank( FloorManager.FloorCount );
			message.Text = string.Format( LanguageLibrary.GetText( "RankUpText" ), rank );
		}
	}
}
