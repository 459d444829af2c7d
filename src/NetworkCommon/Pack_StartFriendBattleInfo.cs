/*
 * Packable message identifying the requester by an FBID string and a numeric ID.
 */
namespace NetworkCommon
{
	public class Pack_StartFriendBattleInfo : Packable
	{
		public string strRequesterFBID;
		public long i64RequesterID;
	}
}
