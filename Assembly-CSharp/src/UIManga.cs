using UnityEngine;
using System.Collections;

/// <summary>
/// The manga before a battle: plays its animation clip, then starts the owner's StartBattle.
/// </summary>
public class UIManga : MonoBehaviour
{
	// seconds from the manga's end to the first throw
	public float battleWait = 0.5f;

	public void Play( string clipName, MonoBehaviour owner )
	{
		StartCoroutine( PlayManga( clipName, owner ) );
	}

	private IEnumerator PlayManga( string clipName, MonoBehaviour owner )
	{
		Animation anim = animation;
		if( anim != null && anim[ clipName ] != null ) {
			anim.Play( clipName );
			yield return new WaitForSeconds( anim[ clipName ].length );
		}
		// started by name: StartBattle is private to the owner
		owner.StartCoroutine( "StartBattle", battleWait );
	}
}
