// Stand-in for the game server's account replies: Facebook attach (1308 -> 1310), the privacy
// notice after registration (1312) and its update (1309 -> 1313), restore of a store purchase
// (1407), the duplicate-login notice (1311) and the count of client pings.
using System.Collections.Generic;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		public int PingCount;
		public readonly Dictionary<string, ServerPlayer> FacebookAccounts = new Dictionary<string, ServerPlayer>();
		private readonly Dictionary<string, short> m_privacyPolicies = new Dictionary<string, short>();
		public readonly List<string> RestoredReceipts = new List<string>();
		private readonly HashSet<ServerSession> m_registered = new HashSet<ServerSession>();

		private void AddAccountHandlers()
		{
			On<Pack_FrontServerRegist>(RmiID.RmiID_ToClient_FrontServerRegist, OnRegistAndNotify);
			On(RmiID.RmiID_ToClient_Network_ConnectionPingPong, (s, msg) =>
			{
				++PingCount;
				s.Send(RmiID.RmiID_ToClient_Network_ConnectionPingPong, new Message());
			});
			On<Pack_AttachAndVerifyFacebookVer2>((RmiID)1308, (s, p) =>
			{
				s.Send((RmiID)1310, OnAttachFacebook(s, p));
				return null;
			});
			On<Pack_PrivacyPolicyUpdateRequest>((RmiID)1309, (s, p) =>
			{
				if (s.Player == null)
					return null;
				m_privacyPolicies[s.Player.Id] = p.updateOptionValue;
				s.Send((RmiID)1313, new Pack_PrivacyPolicyUpdateResult { code = ErrCode.Success, updateOptionValue = p.updateOptionValue });
				return null;
			});
			On<Pack_Purchase>((RmiID)1407, OnRestorePurchase);
		}

		// Registration as before, then the older connections of the same account are told they
		// were replaced, and the new one gets its privacy policy value.
		private Packable OnRegistAndNotify(ServerSession s, Pack_FrontServerRegist p)
		{
			Pack_FrontServerRegistResult result = (Pack_FrontServerRegistResult)OnFrontServerRegist(s, p);
			s.Send(RmiID.RmiID_ToClient_FrontServerRegist, result);
			if (result.code != ErrCode.Success)
				return null;

			foreach (ServerSession other in m_sessions.ToArray())
			{
				if (other != s && other.Player == s.Player && m_registered.Contains(other))
					other.Send((RmiID)1311, new Pack_ErrCode { errCode = ErrCode.Duplicated_Auth });
			}
			m_registered.Add(s);
			short value;
			m_privacyPolicies.TryGetValue(s.Player.Id, out value);
			s.Send((RmiID)1312, new Pack_PrivacyPolicyNotify { optionValue = value });
			return null;
		}

		// A Facebook id already attached keeps its account: the client is handed that account's
		// id and key. Otherwise the id is attached to the player's own account.
		private Packable OnAttachFacebook(ServerSession s, Pack_AttachAndVerifyFacebookVer2 p)
		{
			if (s.Player == null || string.IsNullOrEmpty(p.userid) || string.IsNullOrEmpty(p.token))
				return new Pack_AttachResult { code = ErrCode.ID_OR_Key_MisMatch };

			ServerPlayer player;
			if (!FacebookAccounts.TryGetValue(p.userid, out player))
			{
				player = s.Player;
				FacebookAccounts[p.userid] = player;
			}
			// The reply carries the id as a number; the account answers to it at the next login.
			Players[player.DatabaseID.ToString()] = player;
			return new Pack_AttachResult { code = ErrCode.Success, id = player.DatabaseID, guidKey = player.Key };
		}

		// A receipt is granted once, as a store purchase: its product is given; a second restore of
		// it is reported as a duplicate.
		private Packable OnRestorePurchase(ServerSession s, Pack_Purchase p)
		{
			if (s.Player == null || string.IsNullOrEmpty(p.receipt))
				return new Pack_PurchaseItems { errCode = ErrCode.IAP_Error_Not_Exist_InAppPurchaseInfo, shopID = p.shopId };
			return OnPurchase(s, p);
		}
	}
}
