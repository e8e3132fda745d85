/// <summary>
/// Twitter log-in through the sign-in plug-in.
/// </summary>
public class SNSTwitterController
{
	public static void LoginTwitter()
	{
		TwitterAndroid.showLoginDialog();
		if( TwitterAndroid.isLoggedIn() ) {
			SNSController.Instance.LoggedIn( false );
		}
	}
}
