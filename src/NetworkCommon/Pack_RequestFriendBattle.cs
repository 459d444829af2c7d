/*
 * Packable request naming the target user by FBID, plus an int stage ID.
 */
namespace NetworkCommon
{
	public class Pack_RequestFriendBattle : Packable
	{
		public string strRequestedUserFBID;
		public int i32StageID;
	}
}
