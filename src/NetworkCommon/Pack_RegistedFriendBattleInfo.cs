/*
 * Packable list of RegistedFriendBattleInfo entries, created as an empty list at construction.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_RegistedFriendBattleInfo : Packable
	{
		// 리스트
		public List<RegistedFriendBattleInfo> listRegistedFriendBattleInfo = new List<RegistedFriendBattleInfo>( );
	}
}
