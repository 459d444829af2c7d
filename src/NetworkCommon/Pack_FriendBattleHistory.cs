namespace NetworkCommon
{
	/// <summary>
	/// Win, loss and draw counts against one friend, with the last battle time in ticks.
	/// </summary>
	public class Pack_FriendBattleHistory : Packable
	{
		// 친구전 정보 소유하고 있는 사용자의 UUID
		public long i64FriendOwnerID;

		// 승리 횟수
		public int i32WinCnt;

		// 패배 횟수
		public int i32LoseCnt;

		// 무승부 횟수
		public int i32DrawCnt;

		// 마지막 전투 시간 ( Tick )
		public long i64LastBattleTicks;
	}
}
