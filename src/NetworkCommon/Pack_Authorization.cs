namespace NetworkCommon
{
	/// <summary>
	/// Login to the version server; id and key are empty on first launch.
	/// </summary>
	public class Pack_Authorization : Packable
	{
		public string id;
		public string key;
		public string platformType;
		public string language;
	}
}
