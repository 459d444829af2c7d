namespace NetworkCommon
{
	/// <summary>
	/// A facebook friend who plays, as the server knows them.
	/// </summary>
	public class SocialFriendInfo
	{
		public long i64UserID;
		public string strFBUserID;
		public string strNickName;
		public int i32Level;
		public long i64WinningChips;
		public long i64FrontSessionID;
		public long i64LastLoginTicks;
		public string strBuildVersion;
		public int i32Revision;
		public bool bIsNotify;
	}
}
