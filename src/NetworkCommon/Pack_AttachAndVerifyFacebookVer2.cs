/*
 * Same three strings as Pack_AttachAndVerifyFacebook, plus a familyName string.
 */
namespace NetworkCommon
{
	public class Pack_AttachAndVerifyFacebookVer2 : Packable
	{
		public string userid;
		public string token;
		public string nickname;
		public string familyName;
	}
}
