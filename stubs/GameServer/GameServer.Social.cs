// Stand-in for the game server's chip gifts and requests to friends (3512, 3513): each named friend
// gets a day's cool time, sent as social history (3512), then the answer (3517, 3518). These replace
// the plain answers the lobby file registers for the same ids.
using System;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		private void AddSocialHandlers()
		{
			On<Pack_ListString>((RmiID)3512, (s, p) => OnSocialChip(s, p, CommonDefines.ESocialType.GiftChip, 3517));
			On<Pack_ListString>((RmiID)3513, (s, p) => OnSocialChip(s, p, CommonDefines.ESocialType.RequestChip, 3518));
		}

		private Packable OnSocialChip(ServerSession s, Pack_ListString p, CommonDefines.ESocialType type, int answer)
		{
			return Lobby(s, l =>
			{
				Pack_UserSocialHistoryInfo history = new Pack_UserSocialHistoryInfo();
				foreach (string id in p.listString)
				{
					if (l.FriendFBIDs.Contains(id))
						history.listUserSocialHistoryInfo.Add(new UserSocialHistoryInfo { i64OwnerID = l.Data.ID, eSocialType = type, strFriendFBID = id, i64ResetCoolTimeTicks = DateTime.UtcNow.AddDays(1).Ticks });
				}
				s.Send((RmiID)3512, history);
				s.Send((RmiID)answer, new Pack_ErrCode { errCode = history.listUserSocialHistoryInfo.Count > 0 ? ErrCode.Success : ErrCode.NotExist_Item });
				return null;
			});
		}
	}
}
