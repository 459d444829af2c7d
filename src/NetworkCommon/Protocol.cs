using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Ids of the replies the title scene handles, equal to Authenticator's and GameObjectNetworkFrame's.
	/// </summary>
	public static class Protocol
	{
		public const RmiID ObserverAuthorizationResult = RmiID.RmiID_ToClient_VersionServer_Auth;
		public const RmiID Auth_Reg = RmiID.RmiID_ToClient_FrontServerRegist;
		public const RmiID C2F_RestorePurchasedItemResult = (RmiID)1407;
		public const RmiID TitleC2S_NotifyPrivacyPolicyUpdateResult = (RmiID)1313;
		public const RmiID ClientNotifyProgressiveVideoADInfo = (RmiID)2023;
	}
}
