/// <summary>
/// Shared constants of the UI.
/// </summary>
public class BriterenCommon
{
	// UIButton states: ACTIVE shows the selected tab, NORMAL the other one
	public static class BUTTON_STATE
	{
		public const int STATE_ON = 2;
		public const int STATE_OFF = 0;
	}

	public enum TYPES_SNS
	{
		TWITTER = 1,
		FACEBOOK = 2
	}
}
