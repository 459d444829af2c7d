/// <summary>
/// The versions this build carries; the server list keeps the servers of the same major.minor.
/// </summary>
public static class VersionValues
{
	public const string BuildVersion = "1.4.0";
	public const string ResourceVersion = "1";
}
