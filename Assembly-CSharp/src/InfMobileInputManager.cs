using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads the touches each frame and hands them to the registered InfMobileInputInterface receivers.
/// </summary>
public class InfMobileInputManager : MonoBehaviour
{
	static InfMobileInputManager self;

	// A touch that moved less than this (pixels) in all is a tap.
	public float tapDistance = 10.0f;
	// A release moving at least this many pixels in its last frame is a flick.
	public float flickDelta = 30.0f;

	List<InfMobileInputInterface> inputs = new List<InfMobileInputInterface>();
	bool isEnabled = true;
	float moveLength;
	float pinchDist;

	public static InfMobileInputManager Instance
	{
		get {
			if( self == null ) {
				self = (InfMobileInputManager)FindObjectOfType( typeof(InfMobileInputManager) );
			}
			return self;
		}
	}

	void Awake()
	{
		if( self == null ) {
			self = this;
		}
	}

	void OnDestroy()
	{
		if( self == this ) {
			self = null;
		}
	}

	public void addInputInterface(InfMobileInputInterface input)
	{
		if( !inputs.Contains( input ) ) {
			inputs.Add( input );
		}
	}

	public void Enable()
	{
		isEnabled = true;
		foreach( var input in inputs ) {
			input.inputEnabled( true );
		}
	}

	public void Disable()
	{
		isEnabled = false;
		foreach( var input in inputs ) {
			input.inputEnabled( false );
		}
	}

	void Update()
	{
		if( !isEnabled ) {
			return;
		}

		int count = Input.touchCount;
		if( count >= 2 ) {
			// two fingers: the change of their distance
			float dist = ( Input.GetTouch( 0 ).position - Input.GetTouch( 1 ).position ).magnitude;
			if( pinchDist > 0.0f ) {
				foreach( var input in inputs ) {
					input.inputTouchPinch( dist - pinchDist );
				}
			}
			pinchDist = dist;
			return;
		}
		pinchDist = 0.0f;
		if( count == 0 ) {
			return;
		}

		Touch touch = Input.GetTouch( 0 );
		switch( touch.phase ) {
		case TouchPhase.Began:
			moveLength = 0.0f;
			foreach( var input in inputs ) {
				input.inputTouchDown( touch.position );
			}
			break;

		case TouchPhase.Moved:
			moveLength += touch.deltaPosition.magnitude;
			foreach( var input in inputs ) {
				input.inputTouchMove( touch.position );
				input.inputTouchMoveDelta( touch.deltaPosition );
			}
			break;

		case TouchPhase.Ended:
			foreach( var input in inputs ) {
				input.inputTouchEnd( touch.position );
				if( moveLength < tapDistance ) {
					input.inputTouchTap( touch.position );
				}
				else if( touch.deltaPosition.magnitude >= flickDelta ) {
					input.inputTouchFlick( touch.deltaPosition );
				}
			}
			break;

		case TouchPhase.Canceled:
			foreach( var input in inputs ) {
				input.inputTouchCancel( touch.position );
			}
			break;
		}
	}
}
