using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// Social feature history entries for the user.
	/// </summary>
	public class Pack_UserSocialHistoryInfo : Packable
	{
		// 사용자의 소셜 기능 이력 목록
		public List<UserSocialHistoryInfo> listUserSocialHistoryInfo = new List<UserSocialHistoryInfo>();
	}
}
