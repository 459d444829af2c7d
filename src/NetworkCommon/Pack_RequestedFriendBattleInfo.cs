/*
 * Packable wrapper around one RegistedFriendBattleInfo, which is created at construction.
 */
namespace NetworkCommon
{
	public class Pack_RequestedFriendBattleInfo : Packable
	{
		// 요청
		public RegistedFriendBattleInfo cRequestedFriendBattleInfo = new RegistedFriendBattleInfo( );
	}
}
