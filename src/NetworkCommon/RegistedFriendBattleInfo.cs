namespace NetworkCommon
{
	/// <summary>
	/// A friend battle request waiting for an answer.
	/// </summary>
	public class RegistedFriendBattleInfo
	{
		public long i64RequesterID;
		public string strRequesterFBID;
		public long i64RequestedUserID;
		public string strRequestedUserFBID;
		public int i32StageID;
		public long i64RegistTicks;
	}
}
