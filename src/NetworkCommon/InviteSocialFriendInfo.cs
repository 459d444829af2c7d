namespace NetworkCommon
{
	/// <summary>
	/// 초대 정보 전송용 간편 소셜 친구 정보
	/// </summary>
	public class InviteSocialFriendInfo
	{
		// 초대할 친구 FBID
		public string strFriendFBID;

		// NickName
		public string strFriendNickName;
	}
}
