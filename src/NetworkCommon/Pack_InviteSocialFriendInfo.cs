/*
 * Packable list of InviteSocialFriendInfo entries, each an FBID and nickname, starting empty.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_InviteSocialFriendInfo : Packable
	{
		// 초대 정보들
		public List<InviteSocialFriendInfo> listSocialFriendInfo = new List<InviteSocialFriendInfo>();
	}
}
