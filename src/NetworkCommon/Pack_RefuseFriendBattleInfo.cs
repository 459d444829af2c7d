/*
 * Packable message identifying the opponent by an FBID string and a numeric ID.
 */
namespace NetworkCommon
{
	public class Pack_RefuseFriendBattleInfo : Packable
	{
		public string strOpponentUserFBID;
		public long i64OpponentUserID;
	}
}
