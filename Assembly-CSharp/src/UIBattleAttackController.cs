/*
 * Plays a short battle sequence. Init shows the manga panel and resets the counters. StartBattle
 * swaps the manga for the background and starts the first throw. Each crane animation event lights
 * one bullet emitter and queues the next throw until three have been thrown. Update then plays a
 * second burst for each thrown slot and counts it down; once all three finish, the win or lose
 * coroutine closes the menu. Skip closes the menu at any point.
 */
using UnityEngine;
using System.Collections;

public class UIBattleAttackController : UISubController
{
	public tk2dAnimatedSprite clane;
	public tk2dSprite rival;
	public UIManga manga;
	public GameObject bg;
	public UIButton skipButton;

	public Transform balletPosition;
	public ParticleSystem[] bullet2Effect;

	public AudioClip footStepSe;
	public AudioClip throwSe;
	public AudioClip hitSe;

	/// <summary>
	/// Slots indexed by count and filled lazily in BalletAttack; Init does not clear them, so
	/// emitters created earlier are reused.
	/// </summary>
	private ParticleEmitter[] bulletEffect = new ParticleEmitter[ 3];
	private RivalTowerData rtd;
	private bool isAttackStart;
	/// <summary>
	/// Per slot: 0 = burst waiting to play, 1 = burst playing, 2 = burst done and counted.
	/// </summary>
	private int[] statePlayBullet2 = new int[ 3];
	/// <summary>
	/// Bursts still to finish; starts at 3 and drops by one as each slot moves from state 1 to 2,
	/// so the battle ends after all three bursts have played.
	/// </summary>
	private int attackCount;
	private bool isVictory;
	/// <summary>
	/// Number of throws made so far, which is also the next slot to fill; Update only looks at
	/// slots below it.
	/// </summary>
	private int count;

	/// <summary>
	/// Runs only after Init and StartBattle. It starts the burst of each slot whose bullet was
	/// thrown, waits for the burst to finish, and then counts one attack as landed.
	/// </summary>
	private void Update()
	{
		if ( isInit && isAttackStart) {
			for ( int i = 0; i < count; ++i) {
				if ( null != bulletEffect[ i] && null != bullet2Effect[ i]) {
					if ( 1 == statePlayBullet2[ i]) {
						if ( !bullet2Effect[ i].isPlaying) {
							statePlayBullet2[ i] = 2;
							--attackCount;
							if ( null != hitSe)
								BriterenSoundManager.playSe( hitSe);
						}
					}
					else if ( 0 == statePlayBullet2[ i]) {
						bullet2Effect[ i].Play();
						statePlayBullet2[ i] = 1;
						if ( null != hitSe)
							BriterenSoundManager.playSe( hitSe);
					}
				}
			}

			// Example: three throws give count 3, and each finished burst takes attackCount from 3
			// to 2 to 1 to 0. The result coroutine then starts once, because clearing
			// isAttackStart stops Update from reaching this check again.
			if ( 0 >= attackCount) {
				isAttackStart = false;
				if ( isVictory)
					StartCoroutine( "BattleWin", 0.0f);
				else
					StartCoroutine( "BattleLose", 1.0f);
			}
		}
	}
	
	public override void Init()
	{
		bg.SetActiveRecursively( false);

		manga.gameObject.SetActiveRecursively( true);
		manga.Play( "MANGA", this);
		// Any nonzero CurrentID counts as a win, and this is decided before the sequence runs.
		isVictory = ( 0 != UIController.Instance.CurrentID) ? true : false;

		int towerId = 1;		// 練習用
		rtd = RivalTowerLibrary.GetData( towerId);
		if ( null == rtd)
			Debug.LogError( "Missing RivalTowerData: " + towerId);

		if ( null != rival) {
			rival.spriteId = rival.GetSpriteIdByName( rtd.GetImageName());
			rival.Hide( false);
		}

		if ( null != skipButton) {
			skipButton.scriptWithMethodToInvoke = this;
			skipButton.methodToInvoke = "Skip";
		}

		if ( null != clane)
			clane.spriteId = clane.GetSpriteIdByName( "crane1");

		count = 0;
		attackCount = 3;
		for ( int i = 0; i < 3; ++i)
			statePlayBullet2[ i] = 0;

		isInit = true;
		isAttackStart = false;

		if ( null != footStepSe)
			BriterenSoundManager.playSe( footStepSe);
	}
	
	public override void Close()
	{
		BattleController.Instance.BattleEnd();
		isInit = false;
	}

	public override void End()
	{
		Close();
	}

	private IEnumerator StartBattle( float waitTime)
	{
		manga.gameObject.SetActiveRecursively( false);
		bg.SetActiveRecursively( true);
		yield return new WaitForSeconds( waitTime);
		// Starts throw 0 with no delay; later throws are chained from HideBulletEffect.
		StartCoroutine( "BalletAttack", 0.0f);
		isAttackStart = true;
		yield return null;
	}

	private IEnumerator BalletAttack( float waitTime)
	{
		yield return new WaitForSeconds( waitTime);

		int index = count;

		statePlayBullet2[ index] = 0;

		if ( null == bulletEffect[ index]) {
			GameObject go = Instantiate(Resources.Load( "Particles/bullets", typeof(GameObject))) as GameObject;
			go.transform.parent = balletPosition;
			go.transform.localPosition = new Vector3( 0.45f, 0.16f, -0.1f);
			bulletEffect[ index] = go.GetComponent<ParticleEmitter>();
		}

		if ( null != clane) {
			clane.Play( "Clane_Anim");
			clane.animationEventDelegate =  new tk2dAnimatedSprite.AnimationEventDelegate( BulletEffectDelegate);
		}
		yield return null;
	}

	private IEnumerator BattleWin( float waitTime)
	{
		yield return new WaitForSeconds( waitTime);
		if ( null != rival)
			rival.Hide( true);
		yield return new WaitForSeconds( 0.5f);
		UIController.Instance.EndMenu( -1);
		yield return null;
	}

	private IEnumerator BattleLose( float waitTime)
	{
		yield return new WaitForSeconds( waitTime);
		UIController.Instance.EndMenu( -1);
		yield return null;
	}

	private void BulletEffectDelegate( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		if ( null != throwSe)
			BriterenSoundManager.playSe( throwSe);

		HideBulletEffect( false);
	}

	private void HideBulletEffect( bool isHidden)
	{
		int index = count;
		if ( 3 > index && null != bulletEffect[ index]) {
				bulletEffect[ index].emit = !isHidden;

		}
		++count;
		if ( 3 > count)
			StartCoroutine( "BalletAttack", 0.1f);
	}

	private void Skip()
	{
		UIController.Instance.EndMenu( -1);
	}
}
