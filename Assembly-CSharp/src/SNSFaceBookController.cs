/// <summary>
/// Facebook log-in through the sign-in plug-in.
/// </summary>
public class SNSFaceBookController
{
	public static void LoginFacebook()
	{
		FacebookAndroid.login();
		if( FacebookAndroid.isSessionValid() ) {
			SNSController.Instance.LoggedIn( true );
		}
	}
}
