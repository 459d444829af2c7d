namespace NetworkCommon
{
	/// <summary>
	/// A chip gift or chip request from a friend, waiting to be received.
	/// </summary>
	public class UserSocialGiftInfo
	{
		public long i64GiftID;
		public long i64OwnerID;
		public CommonDefines.ESocialType eSocialType;
		public string strFriendFBID;
		public int i32Amount;
	}
}
