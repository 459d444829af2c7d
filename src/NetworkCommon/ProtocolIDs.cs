using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Ids of the progressive video reward center's replies, equal to GameObjectNetworkFrame's.
	/// </summary>
	public static class ProtocolIDs
	{
		public const RmiID S2C_RESULT_RECV_PERIOD_REWARD = (RmiID)1504;
		public const RmiID S2C_PRIVACY_POLICY_UPDATE_RESULT = (RmiID)1313;
		public const RmiID S2C_TAPJOY_ALLOW_RESULT = (RmiID)1704;
		public const RmiID S2C_NOTIFY_PROGRESSIVE_VIDEO_AD_INFO = (RmiID)2023;
		public const RmiID S2C_RESULT_REWARD_PROGRESSIVE_VIDEO_AD = (RmiID)2024;
	}
}
