/*
 * Packable message carrying a single short option value.
 */
namespace NetworkCommon
{
	public class Pack_PrivacyPolicyNotify : Packable
	{
		public short optionValue;
	}
}
