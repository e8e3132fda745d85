using UnityEngine;

/// <summary>
/// Receiver of the touch input that InfMobileInputManager reads each frame.
/// </summary>
public interface InfMobileInputInterface
{
	void inputTouchDown(Vector2 pos);
	void inputTouchMove(Vector2 pos);
	void inputTouchMoveDelta(Vector2 pos);
	void inputTouchEnd(Vector2 pos);
	void inputTouchCancel(Vector2 pos);
	void inputTouchTap(Vector2 pos);
	void inputTouchPinch(float dist);
	void inputTouchFlick(Vector2 pos);
	void inputTouchBackButton();
	void inputEnabled(bool isEnabled);
}
