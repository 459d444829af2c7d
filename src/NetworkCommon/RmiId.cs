using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Ids of the offerwall reward center's replies, equal to GameObjectNetworkFrame's.
	/// </summary>
	public static class RmiId
	{
		public const RmiID OnPeriodRewardResult = (RmiID)1504;
		public const RmiID OnPrivacyPolicyUpdateResult = (RmiID)1313;
		public const RmiID OnServerGroupResult = (RmiID)1704;
	}
}
