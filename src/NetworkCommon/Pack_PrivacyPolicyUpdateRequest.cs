/*
 * Packable request carrying one short updateOptionValue.
 */
namespace NetworkCommon
{
	public class Pack_PrivacyPolicyUpdateRequest : Packable
	{
		public short updateOptionValue;
	}
}
