using UnityEngine;

/// <summary>
/// Log-in button over the friend list while the shown network has no session.
/// </summary>
public class UISNSLoginButton : MonoBehaviour
{
	private int snsType;

	public void InitSetting( int snsType )
	{
		this.snsType = snsType;
		UIButton button = GetComponent<UIButton>();
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "Login";
	}

	public void Hide( bool isHidden )
	{
		GetComponent<UIButton>().Hide( isHidden );
	}

	private void Login()
	{
		InitController.DoNotSuspendForSNS = true;
		if( snsType == (int)BriterenCommon.TYPES_SNS.FACEBOOK ) {
			SNSFaceBookController.LoginFacebook();
		}
		else {
			SNSTwitterController.LoginTwitter();
		}
	}
}
