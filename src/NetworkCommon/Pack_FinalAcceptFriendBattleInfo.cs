/*
 * Packable message with the requested user's FBID, numeric ID and stage ID.
 */
namespace NetworkCommon
{
	public class Pack_FinalAcceptFriendBattleInfo : Packable
	{
		public string strRequestedUserFBID;
		public long i64RequestedUserID;
		public int i32StageID;
	}
}
