namespace NetworkCommon
{
	/// <summary>
	/// Build and resource versions sent to the version server.
	/// </summary>
	public class Pack_CheckVersion : Packable
	{
		public string buildVersion;
		public string resourceVersion;
	}
}
