using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Ids of the shop and reward replies the popups handle, equal to GameObjectNetworkFrame's.
	/// </summary>
	public static class RmiProtocol
	{
		public const RmiID ServerToClientS2C_PurchaseItem = (RmiID)1400;
		public const RmiID ServerToClientS2C_PeriodRewardItemList = (RmiID)1503;
		public const RmiID ServerToClientS2C_PeriodReward = (RmiID)1504;
		public const RmiID ServerToClient_PrivacyPolicy = (RmiID)1313;
	}
}
