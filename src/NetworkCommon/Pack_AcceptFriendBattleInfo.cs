/*
 * Packable message carrying the requester's FBID string, numeric ID and a stage ID.
 */
namespace NetworkCommon
{
	public class Pack_AcceptFriendBattleInfo : Packable
	{
		public string strRequesterFBID;
		public long i64RequesterID;
		public int i32StageID;
	}
}
