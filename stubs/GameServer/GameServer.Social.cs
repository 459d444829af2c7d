// Stand-in for the game server's chip gifts and requests to friends (3512, 3513): each named friend
// gets a day's cool time, sent as social history (3512), then the answer (3517, 3518). These replace
// the plain answers the lobby file registers for the same ids. A friend who plays challenges the
// player (3502) and answers the player's accept (3503) and refusals (3505, 3506).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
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
			Action<ServerSession, Message> ping = m_handlers[RmiID.RmiID_ToClient_Network_ConnectionPingPong];
			On(RmiID.RmiID_ToClient_Network_ConnectionPingPong, (s, msg) =>
			{
				ping(s, msg);
				Lobby(s, l => ChallengeFromFriend(s, l));
			});
			// The player accepts the friend's challenge: the friend starts the match at once.
			On<Pack_AcceptFriendBattleInfo>((RmiID)3503, (s, p) => Lobby(s, l =>
			{
				SocialFriendInfo friend;
				if (!l.ChallengeOpen || l.Challenge.strRequesterFBID != p.strRequesterFBID || !SocialPlayers.TryGetValue(p.strRequesterFBID, out friend))
					return Reply(s, 3501, new Pack_ErrCode { errCode = ErrCode.NotExist_Item });
				l.ChallengeOpen = false;
				s.Send((RmiID)3507, new Pack_FinalAcceptedFriendBattle { strRequesterFBID = friend.strFBUserID, i64RequesterID = friend.i64UserID, i32StageID = l.Challenge.i32StageID });
				StartMatch(s, l, l.Challenge.i32StageID, new Player { NickName = friend.strNickName, FBUserID = friend.strFBUserID, Level = friend.i32Level });
				return null;
			}));
			// A refusal of the challenge, or of the friend's acceptance, needs no answer.
			On<Pack_RefuseFriendBattleInfo>((RmiID)3505, (s, p) => Lobby(s, l => { l.ChallengeOpen = false; return null; }));
			On<Pack_RefuseFriendBattleInfo>((RmiID)3506, (s, p) => null);
		}

		/// <summary>
		/// The first online friend who plays challenges the player once, on the last PvP stage, at
		/// the second ping after the player named its friends.
		/// </summary>
		private Packable ChallengeFromFriend(ServerSession s, LobbyPlayer l)
		{
			SocialFriendInfo friend = l.FriendFBIDs.Select(id => SocialPlayers[id]).FirstOrDefault(f => f.i64FrontSessionID > 0);
			if (friend == null || l.Challenge != null || ++l.FriendPings < 2)
				return null;
			List<JsonElement> stages = Rows("PvPStageInfo_New3");
			l.Challenge = new RegistedFriendBattleInfo { i64RequesterID = friend.i64UserID, strRequesterFBID = friend.strFBUserID, i64RequestedUserID = l.Data.SessionID, strRequestedUserFBID = l.Data.FBUserID, i32StageID = Int(stages[stages.Count - 1], "ID"), i64RegistTicks = DateTime.UtcNow.Ticks };
			l.ChallengeOpen = true;
			s.Send((RmiID)3502, new Pack_RequestedFriendBattleInfo { cRequestedFriendBattleInfo = l.Challenge });
			return null;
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
