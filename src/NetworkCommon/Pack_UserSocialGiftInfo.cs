/*
 * Packable list of UserSocialGiftInfo entries, created as an empty list.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_UserSocialGiftInfo : Packable
	{
		// 선물 리스트
		public List<UserSocialGiftInfo> listUserSocialGiftInfo = new List<UserSocialGiftInfo>();
	}
}
