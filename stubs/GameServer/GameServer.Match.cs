// Stand-in for the game server's match side: free battles against an AI, friend battles against a
// friend it plays itself, turns and shots (SendHit), and consumable items used or reserved in play.
using System.Collections.Generic;
using Nettention.Proud;
using NetworkCommon;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The rival's session id in every match.
		public const long RivalSessionID = 900001;

		private class MatchState
		{
			public List<long> SessionIDs = new List<long>();
			public int Turn;
			public HashSet<int> Reserved = new HashSet<int>();
		}

		private readonly Dictionary<ServerSession, MatchState> m_matches = new Dictionary<ServerSession, MatchState>();

		private void AddMatchHandlers()
		{
			On<Pack_MatchRequest>((RmiID)2100, (s, p) => Lobby(s, l =>
			{
				StartMatch(s, l, p.pvpTableID, new Player { NickName = "AI", Level = l.Data.Level, AILevel = 1 });
				return null;
			}));
			On<Pack_Int32>((RmiID)1401, (s, p) => Lobby(s, l => OnUseItem(s, l, p.integer)));
			On<Pack_Int32>((RmiID)1405, (s, p) => Lobby(s, l =>
			{
				MatchState match;
				bool reserved = m_matches.TryGetValue(s, out match) && match.Reserved.Remove(p.integer);
				return new Pack_UseItem { errCode = reserved ? ErrCode.Success : ErrCode.NotExist_Item, sessionID = l.Data.SessionID, tableID = p.integer };
			}));
			// A friend who plays accepts at once; anyone else is not there to answer.
			On<Pack_RequestFriendBattle>((RmiID)3502, (s, p) => Lobby(s, l =>
			{
				SocialFriendInfo friend;
				if (p.strRequestedUserFBID == null || !SocialPlayers.TryGetValue(p.strRequestedUserFBID, out friend))
					return Reply(s, 3501, new Pack_ErrCode { errCode = ErrCode.NotExist_Item });
				return Reply(s, 3506, new Pack_AcceptedFriendBattleInfo { strRequestedUserFBID = friend.strFBUserID, i64RequestedUserID = friend.i64UserID, i32StageID = p.i32StageID });
			}));
			On<Pack_FinalAcceptFriendBattleInfo>((RmiID)3504, (s, p) => Lobby(s, l =>
			{
				SocialFriendInfo friend;
				if (p.strRequestedUserFBID == null || !SocialPlayers.TryGetValue(p.strRequestedUserFBID, out friend))
					return Reply(s, 3501, new Pack_ErrCode { errCode = ErrCode.NotExist_Item });
				s.Send((RmiID)3507, new Pack_FinalAcceptedFriendBattle { strRequesterFBID = l.Data.FBUserID, i64RequesterID = l.Data.SessionID, i32StageID = p.i32StageID });
				StartMatch(s, l, p.i32StageID, new Player { NickName = friend.strNickName, FBUserID = friend.strFBUserID, Level = friend.i32Level });
				return null;
			}));
		}

		// Enter, the rival's record, the match info, then the start with the requester's shot first.
		private void StartMatch(ServerSession s, LobbyPlayer l, int pvpTableID, Player rival)
		{
			rival.ID = rival.SessionID = RivalSessionID;
			MatchState match = new MatchState();
			match.SessionIDs.Add(l.Data.SessionID);
			match.SessionIDs.Add(RivalSessionID);
			m_matches[s] = match;
			s.MatchPlayers = new List<ServerSession> { s };
			s.Send((RmiID)2000, new Pack_ErrCode { errCode = ErrCode.Success });
			SendRecord(s, 2002, rival);
			s.Send((RmiID)2003, new Pack_MatchInfo { pvpTableID = pvpTableID, sessionIDs = new List<long>(match.SessionIDs) });
			s.Send((RmiID)2004, (Packable)null);
		}

		// Used now on one's own shot, reserved for the next one otherwise; only held items count.
		private Packable OnUseItem(ServerSession s, LobbyPlayer l, int tableID)
		{
			MatchState match;
			GameItem item = l.Items.Find(r => r.TableID == tableID && r.DurablePoint > 0);
			ErrCode code = ErrCode.NotExist_Item;
			if (item != null && m_matches.TryGetValue(s, out match))
			{
				if (match.SessionIDs[match.Turn] == l.Data.SessionID)
				{
					item.DurablePoint--;
					code = ErrCode.Success;
				}
				else if (match.Reserved.Add(tableID))
					code = ErrCode.ReservedUseItem;
			}
			return new Pack_UseItem { errCode = code, sessionID = l.Data.SessionID, tableID = tableID };
		}

		/// <summary>
		/// The player whose turn it is hits for point in every match; the turn passes, reserved
		/// items of the next player are used, and the next round begins.
		/// </summary>
		public void SendHit(int point)
		{
			lock (Lock)
			{
				foreach (KeyValuePair<ServerSession, MatchState> pair in m_matches)
				{
					MatchState match = pair.Value;
					Pack_HitSync hit = new Pack_HitSync { sessionID = match.SessionIDs[match.Turn] };
					hit.hitList.Add(new HitInfo { targetId = 1, point = point });
					pair.Key.Send((RmiID)2006, hit);
					match.Turn = (match.Turn + 1) % match.SessionIDs.Count;
					if (pair.Key.Player != null && match.SessionIDs[match.Turn] != RivalSessionID)
					{
						LobbyPlayer l = GetLobby(pair.Key.Player);
						foreach (int id in match.Reserved)
						{
							GameItem item = l.Items.Find(r => r.TableID == id);
							if (item != null)
								item.DurablePoint--;
						}
						match.Reserved.Clear();
					}
					pair.Key.Send((RmiID)2014, (Packable)null);
				}
			}
		}
	}
}
