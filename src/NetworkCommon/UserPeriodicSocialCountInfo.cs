namespace NetworkCommon
{
	/// <summary>
	/// 사용자의 기간제 소셜 기능 정보
	/// </summary>
	public class UserPeriodicSocialCountInfo
	{
		// 사용자의 UUID
		public long i64OwnerID;

		// 소셜 기능 타입
		public CommonDefines.ESocialType eSocialType;

		// 소셜 기능 사용 횟수
		public int i32Count;

		// 소셜 기능 사용 Refresh Tick
		public long i64RefreshTimeTicks;
	}
}
