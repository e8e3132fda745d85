using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound effects. There is no sound device here: each effect is logged and recorded.
/// </summary>
public class BriterenSoundManager
{
	// names of the effects played, in order
	public static List<string> Played = new List<string>();

	public static void playSe(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
	{
		string name = clip != null ? clip.name : "(none)";
		Played.Add( name );
		Debug.Log( "SE: " + name );
	}
}
