using UnityEngine;

/// <summary>
/// The loading mark shown while friends' data downloads.
/// </summary>
public class UILoadingIndicator : MonoBehaviour
{
	static UILoadingIndicator instance;

	public SpriteText label;

	bool isPlaying;

	public static UILoadingIndicator Instance {
		get {
			if( instance == null ) {
				instance = (UILoadingIndicator)FindObjectOfType( typeof( UILoadingIndicator ) );
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		Show( false );
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}

	public void Play()
	{
		Show( true );
		Debug.Log( "Loading..." );
	}

	public void Stop()
	{
		Show( false );
	}

	// thumbnails load next: the indicator makes way for them
	public void StopForThumbnailPlay()
	{
		Show( false );
	}

	void Show(bool show)
	{
		isPlaying = show;
		if( label != null ) {
			label.Hide( !show );
		}
	}
}
