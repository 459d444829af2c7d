using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// Periodic social usage counts with their refresh ticks.
	/// </summary>
	public class Pack_UserPeriodicSocialCountInfo : Packable
	{
		// 사용자의 기간제 소셜 기능 정보 목록
		public List<UserPeriodicSocialCountInfo> listUserPeriodicSocialCountInfo = new List<UserPeriodicSocialCountInfo>();
	}
}
