namespace NetworkCommon
{
	/// <summary>
	/// 사용자의 소셜 기능 이력 정보
	/// </summary>
	public class UserSocialHistoryInfo
	{
		// 사용자의 UUID
		public long i64OwnerID;

		// 소셜 기능 타입
		public CommonDefines.ESocialType eSocialType;

		// 타케팅되는 친구 FBID
		public string strFriendFBID;

		// 쿨타임 초기화 Tick
		public long i64ResetCoolTimeTicks;
	}
}
