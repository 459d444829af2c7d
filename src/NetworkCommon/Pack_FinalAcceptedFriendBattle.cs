/*
 * Packable message with the requester's FBID, ID and stage ID, the same fields as
 * Pack_AcceptFriendBattleInfo.
 */
namespace NetworkCommon
{
	public class Pack_FinalAcceptedFriendBattle : Packable
	{
		public string strRequesterFBID;
		public long i64RequesterID;
		public int i32StageID;
	}
}
