/// <summary>
/// Push notification registration. This build registers with no push service: it keeps the user
/// and time zone it was given.
/// </summary>
public class GCMManager : Singleton<GCMManager>
{
	public static string UserID { get; private set; }
	public static int TimeZoneHours { get; private set; }

	public bool IsDeviceTokenIos { get; set; }

	public static void Setup(string userId, int timeZoneHours)
	{
		UserID = userId;
		TimeZoneHours = timeZoneHours;
	}
}
