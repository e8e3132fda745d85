using UnityEngine;
using System.Collections;

// Rival battles, treasures, lovers and the crazy menu list: the battle and lover panels under
// /UIController, /BattleController, the treasure room, the rival select screen (/RivalSelect, a
// host screen standing in for the game's battle screens, which these scripts don't hold), the
// arm, and the prefabs Particles/bullets and EnemiesRes/EnemyNNN.
public static class BattleScene
{
	// the lovers of RivalTowerTable (mLoverID): one treasure each
	static readonly string[] Treasures = { "Lover001", "Lover002" };
	// enemy prefabs shipped (EnemyTable's 7 has none and falls back to Enemy000)
	static readonly int[] enemies = { 0, 1, 2 };

	public static void Build( GameObject root )
	{
		GameObject bullets = Host.NewPrefab( "bullets" );
		bullets.AddComponent<ParticleSystem>();
		bullets.AddComponent<ParticleEmitter>();
		Host.RegisterResource( "Particles/bullets", bullets );
		foreach( int n in enemies ) {
			GameObject enemy = Host.NewPrefab( string.Format( "Enemy{0:D3}", n ) );
			enemy.AddComponent<EnemyController>();
			Host.RegisterResource( string.Format( "EnemiesRes/Enemy{0:D3}", n ), enemy );
		}

		new GameObject( "BattleController" ).AddComponent<BattleController>();

		GameObject ui = GameObject.Find( "/UIController" );
		if( ui == null ) {
			ui = new GameObject( "UIController" );
		}
		AttackPanel( ui );
		CompletePanel( ui );
		GetCrazyMenuPanel( ui );
		LoverListPanel( ui );
		LoverPanel( ui );
		CmListPanel( ui );

		GameObject room = new GameObject( "TreasureRoom" );
		TreasureManager tm = room.AddComponent<TreasureManager>();
		tm.treasureList = new TreasureController[ Treasures.Length ];
		for( int i = 0; i < Treasures.Length; i++ ) {
			GameObject t = SceneKit.Child( room, Treasures[ i ] );
			t.AddComponent<MeshRenderer>();
			t.AddComponent<tk2dSprite>();
			tm.treasureList[ i ] = t.AddComponent<TreasureController>();
		}

		RivalSelect();
		new GameObject( "EnemySpawner" ).AddComponent<EnemySpawner>();

		GameObject arm = new GameObject( "Arm" );
		ArmController ac = arm.AddComponent<ArmController>();
		ac.seHit = SceneKit.Clip( "hit" );
		ac.parts = new tk2dSprite[] { SceneKit.Sprite( arm, "arm" ), SceneKit.Sprite( arm, "hand" ) };
		ac.tank = SceneKit.Sprite( arm, "tank" );
	}

	// a sprite showing spriteName, as the scene's art sets it
	static tk2dSprite Sprite( GameObject parent, string path, string spriteName )
	{
		tk2dSprite sprite = SceneKit.Sprite( parent, path );
		sprite.spriteId = sprite.GetSpriteIdByName( spriteName );
		return sprite;
	}

	static GameObject Panel( GameObject ui, string name )
	{
		GameObject panel = SceneKit.Panel( ui, name );
		panel.active = false;
		return panel;
	}

	// the panel's way back: its controller's CloseMenu
	static void CloseWith( UIButton button, UISubController c )
	{
		button.scriptWithMethodToInvoke = c;
		button.methodToInvoke = "CloseMenu";
	}

	static void AttackPanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "BattleAttackPanel" );
		UIBattleAttackController c = panel.AddComponent<UIBattleAttackController>();
		c.manga = SceneKit.Add<UIManga>( panel, "Manga" );
		c.manga.gameObject.AddComponent<Animation>().AddClip( "MANGA", 2.0f );
		c.bg = SceneKit.Child( panel, "Bg" );
		c.clane = SceneKit.Add<tk2dAnimatedSprite>( c.bg, "Crane" );
		c.balletPosition = SceneKit.Child( c.clane.gameObject, "BulletPosition" ).transform;
		c.rival = SceneKit.Sprite( c.bg, "Rival" );
		c.bullet2Effect = new ParticleSystem[ 3 ];
		for( int i = 0; i < 3; i++ ) {
			c.bullet2Effect[ i ] = SceneKit.Add<ParticleSystem>( c.bg, "Hit" + i );
			c.bullet2Effect[ i ].duration = 0.3f;
		}
		c.skipButton = SceneKit.Button( panel, "SkipButton", null, null, "Skip" );
		c.footStepSe = SceneKit.Clip( "footstep" );
		c.throwSe = SceneKit.Clip( "throw" );
		c.hitSe = SceneKit.Clip( "hit" );
	}

	static void CompletePanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "BattleCompletePanel" );
		UIBattleCompleteController c = panel.AddComponent<UIBattleCompleteController>();
		c.nextBtn = SceneKit.Button( panel, "NextButton", null, null, "Next" );
		CloseWith( c.nextBtn, c );
		c.lbList = new SpriteText[] {
			SceneKit.Label( panel, "LoverName" ),
			SceneKit.Label( panel, "LoverInfo" ),
			SceneKit.Label( panel, "ResultLabel" ),
		};
		c.loverAvatar = SceneKit.Add<UIAvatar>( panel, "LoverAvatar" );
		c.seGetLover = SceneKit.Clip( "getlover" );
	}

	static void GetCrazyMenuPanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "BattleGetCrazyMenuPanel" );
		UIBattleGetCrazyMenuController c = panel.AddComponent<UIBattleGetCrazyMenuController>();
		// the code sets only the method name; the scene joins the button to its panel
		c.button = SceneKit.Button( panel, "Button", c, null, "OK" );
		c.cmIcon = SceneKit.Sprite( panel, "CmIcon" );
		c.cmNameLabel = SceneKit.Label( panel, "CmNameLabel" );
		c.shopSprite = SceneKit.Sprite( panel, "ShopSprite" );
		c.shopNameLabel = SceneKit.Label( panel, "ShopNameLabel" );
		c.resultLabel = SceneKit.Label( panel, "ResultLabel" );
		c.getItemSe = SceneKit.Clip( "getitem" );
	}

	static void LoverListPanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "LoverListMenuPanel" );
		UILoverListMenuController c = panel.AddComponent<UILoverListMenuController>();
		c.totalNumLabel = SceneKit.Label( panel, "TotalNumLabel" );
		c.uiScrollList = SceneKit.Add<UIScrollList>( panel, "UIListView/LoverList" );
		c.button = SceneKit.Button( panel, "CmListButton", null, null, "Crazy menus" );
		c.noneLabel = SceneKit.Label( panel, "NoneLabel" );
	}

	static void LoverPanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "LoverMenuPanel" );
		UILoverMenuController c = panel.AddComponent<UILoverMenuController>();
		c.uiAvatar = SceneKit.Add<UIAvatar>( panel, "Avatar" );
		c.spriteTexts = new SpriteText[] {
			SceneKit.Label( panel, "PanelName" ),
			SceneKit.Label( panel, "LoverInformation" ),
		};
		c.button = SceneKit.Button( panel, "BackButton", null, null, "Back" );
		CloseWith( c.button, c );
		c.frameSprite = Sprite( panel, "Frame", "lover_frame" );
	}

	static void CmListPanel( GameObject ui )
	{
		GameObject panel = Panel( ui, "CmListMenuPanel" );
		UICmListMenuController c = panel.AddComponent<UICmListMenuController>();
		c.uiScrollList = SceneKit.Add<UIScrollList>( panel, "UIListView/CmList" );
		c.totalNumLabel = SceneKit.Label( panel, "TotalNumLabel" );
		c.itemNameLabel = SceneKit.Label( panel, "ItemNameLabel" );
		c.shopNameLabel = SceneKit.Label( panel, "ShopNameLabel" );
		c.cursor = Sprite( panel, "Cursor", "cursor" );

		// one row: the tower's name and its four crazy menus, each a button
		GameObject row = Host.NewPrefab( "CrazyMenuItem" );
		UICrazyMenuItem item = row.AddComponent<UICrazyMenuItem>();
		item.missionName = SceneKit.Label( row, "MissionName", "??????" );
		for( int i = 0; i < RivalTowerData.cm_num; i++ ) {
			GameObject cm = SceneKit.Child( row, "CM" + i );
			cm.transform.localPosition = new Vector3( 0.3f * i, 0.0f, 0.0f );
			item.cmList[ i ] = cm.AddComponent<tk2dSprite>();
			item.cmList[ i ].spriteId = item.cmList[ i ].GetSpriteIdByName( "cm_unknown" );
			item.btnList[ i ] = cm.AddComponent<UICustomButton>();
		}
		item.seButton = SceneKit.Clip( "button" );
		c.poolPrefab = row;
	}

	// the rival towers and player avatars of the battle screens, set up on /RivalSelect's Open
	static void RivalSelect()
	{
		GameObject screen = new GameObject( "RivalSelect" );
		RivalSelectScreen s = screen.AddComponent<RivalSelectScreen>();
		s.towers = new RivalTower[ Treasures.Length ];
		for( int i = 0; i < s.towers.Length; i++ ) {
			GameObject t = SceneKit.Child( screen, "Rival" + ( i + 1 ) );
			t.AddComponent<UIListButton>();
			RivalTower rt = t.AddComponent<RivalTower>();
			rt.iconSprite = SceneKit.Sprite( t, "Icon" );
			rt.iconLock = Sprite( t, "Lock", "icon_lock" );
			rt.iconInfo = Sprite( t, "Info", "icon_info" );
			rt.iconComp = Sprite( t, "Comp", "icon_comp" );
			for( int j = 0; j < 3; j++ ) {
				rt.iconStar[ j ] = Sprite( t, "Star" + j, "icon_star" );
			}
			rt.levelText = SceneKit.Label( t, "Level" );
			s.towers[ i ] = rt;
		}
		// the player avatars (VIP table Player000...) drawn by the residents' avatar prefab
		GameObject am = GameObject.Find( "/AvatarManager" );
		GameObject avatar = am != null ? am.GetComponent<AvatarManager>().avatarPrefab : null;
		if( avatar == null ) {
			return;
		}
		s.players = new UIPlayerItem[ 3 ];
		for( int i = 0; i < s.players.Length; i++ ) {
			GameObject p = SceneKit.Child( screen, "Player" + i );
			p.AddComponent<UIListButton>();
			s.players[ i ] = p.AddComponent<UIPlayerItem>();
			GameObject a = Object.Instantiate( avatar ) as GameObject;
			a.name = "Avatar";
			a.transform.parent = p.transform;
			s.players[ i ].avatarCtrl = a.GetComponent<AvatarController>();
		}
	}
}

// Host screen for the game's battle screens, which these scripts don't hold: it sets up the rival
// towers and player avatars with itself as their screen, and runs the coroutines they start by
// name.
public class RivalSelectScreen : MonoBehaviour
{
	public RivalTower[] towers;
	public UIPlayerItem[] players = new UIPlayerItem[ 0 ];
	// the last coroutine run for a tower or player
	public string Last = string.Empty;

	public void Open()
	{
		for( int i = 0; i < towers.Length; i++ ) {
			towers[ i ].Setup( this, i + 1 );
		}
		for( int i = 0; i < players.Length; i++ ) {
			players[ i ].Setup( this, i );
		}
	}

	IEnumerator SetData( int towerId )
	{
		Last = "SetData " + towerId;
		Debug.Log( Last );
		yield return null;
	}

	IEnumerator Select( AvatarController avatarCtrl )
	{
		Last = "Select " + avatarCtrl.transform.parent.name;
		Debug.Log( Last );
		yield return null;
	}
}
