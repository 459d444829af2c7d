using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Ids of the reward and privacy replies, equal to GameObjectNetworkFrame's.
	/// </summary>
	public static class RmiIDDefines
	{
		public const RmiID OnPeriodRewardResult = (RmiID)1504;
		public const RmiID OnPrivacyPolicyUpdateResult = (RmiID)1313;
	}
}
