/*
 * Packable registration message with player and guid strings, build and resource versions, and a
 * database ID.
 */
namespace NetworkCommon
{
	public class Pack_FrontServerRegist : Packable
	{
		public string playerID;
		public string guid;
		public string buildVersion;
		public string resVersion;
		public int databaseID;
	}
}
