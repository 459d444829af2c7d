/*
 * Packable list of SocialFriendInfo entries, starting as an empty list.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_SocialFriendInfo : Packable
	{
		// 정보 리스트
		public List<SocialFriendInfo> listSocialFriendInfo = new List<SocialFriendInfo>();
	}
}
