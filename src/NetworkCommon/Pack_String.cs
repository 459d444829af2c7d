namespace NetworkCommon
{
	/// <summary>
	/// One string, e.g. a nickname or the server group name.
	/// </summary>
	public class Pack_String : Packable
	{
		public string str;
	}
}
