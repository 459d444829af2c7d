/*
 * Packable reply with an ErrCode and a short updateOptionValue, the same field name the request
 * uses.
 */
namespace NetworkCommon
{
	public class Pack_PrivacyPolicyUpdateResult : Packable
	{
		public ErrCode code;
		public short updateOptionValue;
	}
}
