/// <summary>
/// Start-up flags.
/// </summary>
public class InitController
{
	// set before an SNS log-in leaves the app, so the pause is not taken for a suspend
	public static bool DoNotSuspendForSNS;
}
