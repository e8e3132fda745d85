/// <summary>
/// Shared values.
/// </summary>
public class BriterenValues
{
	// what jewels were spent on (2nd argument of ApplicationData.AddJewel)
	public static class UsageCode
	{
		public const int Add_Avatar = 1;
		public const int Add_TwitterAvatar = 2;
		public const int Add_FacebookAvatar = 3;
	}
}
