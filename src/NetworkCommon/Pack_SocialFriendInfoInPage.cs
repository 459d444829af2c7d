using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// One page of social friend info; i16PageNum is a short, so pages stop at 32767.
	/// </summary>
	public class Pack_SocialFriendInfoInPage : Packable
	{
		// 페이지 넘버
		public short i16PageNum;

		// 정상 수행 여부
		public ErrCode eErrCode;

		// 정보 리스트
		public List<SocialFriendInfo> listSocialFriendInfo = new List<SocialFriendInfo>();
	}
}
