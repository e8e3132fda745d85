using UnityEngine;
using System.Collections;

/// <summary>
/// The entrance slot machine: a spin draws one visitor type for each effective line and calls the
/// visitors through the entrance.
/// </summary>
public class Slot : MonoBehaviour
{
	// Draw weight of each VipType, NORMAL to CAT.
	public int[] rates = { 60, 8, 4, 5, 5, 5, 5, 5, 3 };
	// Seconds the reels turn before they stop.
	public float spinTime = 1.5f;
	// Line sprites, middle line first; each shows the type drawn on it.
	public tk2dSprite[] lines;
	public AudioClip seSpin;
	public AudioClip seStop;

	private EntranceController owner;
	private bool isStart;

	/// <summary>
	/// True from a spin until Reset.
	/// </summary>
	public bool IsStart
	{
		get { return isStart; }
	}

	public void Setup(EntranceController entrance)
	{
		owner = entrance;
	}

	// Shows the lines ready for a spin.
	public void Play()
	{
		ShowLines( "slot_ready" );
	}

	public void Spin(int lineCount)
	{
		isStart = true;
		StartCoroutine( Spinning( lineCount ) );
	}

	public void Reset()
	{
		isStart = false;
		Play();
	}

	private IEnumerator Spinning(int lineCount)
	{
		BriterenSoundManager.playSe( seSpin );
		ShowLines( "slot_spin" );
		yield return new WaitForSeconds( spinTime );

		BriterenSoundManager.playSe( seStop );
		ShowLines( "slot_ready" );
		for( int i = 0; i < lineCount; i++ ) {
			int type = Draw();
			if( lines != null && i < lines.Length && lines[i] != null ) {
				lines[i].spriteId = lines[i].GetSpriteIdByName( "slot_" + ((VipType)type).ToString().ToLower() );
			}
			owner.AddVisitor( type );
		}
		owner.CallVisitor();
	}

	private int Draw()
	{
		int total = 0;
		foreach( int rate in rates ) {
			total += rate;
		}
		int value = Random.Range( 0, total );
		for( int type = 0; type < rates.Length; type++ ) {
			value -= rates[type];
			if( value < 0 ) {
				return type;
			}
		}
		return (int)VipType.NORMAL;
	}

	private void ShowLines(string spriteName)
	{
		if( lines == null ) {
			return;
		}
		foreach( tk2dSprite line in lines ) {
			if( line != null ) {
				line.spriteId = line.GetSpriteIdByName( spriteName );
			}
		}
	}
}
