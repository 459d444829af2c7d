// Stand-in for the game server's match side: free battles against an AI, friend battles against a
// friend it plays itself. It scores the player's relayed shots, shoots the rival's turns through the
// same relays, penalises a turn not shot in time, plays a shoot-off after a level last set, ends the
// match with its fees and reward, and takes consumable items used or reserved in play.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Nettention.Proud;
using NetworkCommon;
using TableHeader;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The rival's session id in every match.
		public const long RivalSessionID = 900001;
		// How long the rival takes to shoot, in milliseconds.
		public int RivalShotDelay = 300;
		// The client's pings come every 10 seconds; they are the clock of a turn's time.
		private const int PING_SECONDS = 10;

		private class MatchState
		{
			public LobbyPlayer Lobby;
			public int StageID;
			public int MaxSet;
			public List<long> SessionIDs = new List<long>();
			public int Turn;
			public int Shots;
			public int[] SetScores = new int[2];
			public int[] SetPoints = new int[2];
			public int TurnPings;
			// A shoot-off after a level last set: one more shot each, the nearest the centre wins.
			public bool Extended;
			public float[] Distances = new float[2];
			public bool Ended;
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
			// A turn not shot within the round time gets the penalty.
			Action<ServerSession, Message> ping = m_handlers[RmiID.RmiID_ToClient_Network_ConnectionPingPong];
			On(RmiID.RmiID_ToClient_Network_ConnectionPingPong, (s, msg) =>
			{
				ping(s, msg);
				MatchState match;
				if (m_matches.TryGetValue(s, out match) && !match.Ended && match.Turn == 0 && ++match.TurnPings * PING_SECONDS > RoundTime())
				{
					s.Send((RmiID)2010, new Pack_TimeOutPenalty { sessionID = match.SessionIDs[0], penalty = 0 });
					Scored(s, match, 0, float.MaxValue);
				}
			});
		}

		private int RoundTime()
		{
			JsonElement row = Rows("CommonConfig").Find(r => r.GetProperty("Key").GetString() == "PvPRoundTime");
			return int.Parse(row.GetProperty("Value1").GetString());
		}

		// Enter, the rival's record, the match info, then the start with the requester's shot first. A session
		// already in a match is given no other.
		private void StartMatch(ServerSession s, LobbyPlayer l, int pvpTableID, Player rival)
		{
			if (m_matches.ContainsKey(s))
				return;
			JsonElement stage;
			FindRow("PvPStageInfo_New3", pvpTableID, out stage);
			rival.ID = rival.SessionID = RivalSessionID;
			rival.EquipIdList = new List<int>(LobbyPlayer.StartGear);
			MatchState match = new MatchState { Lobby = l, StageID = pvpTableID, MaxSet = Int(stage, "MaxRound") };
			match.SessionIDs.Add(l.Data.SessionID);
			match.SessionIDs.Add(RivalSessionID);
			m_matches[s] = match;
			// The rival is played here: relays go to no other session.
			s.MatchPlayers = new List<ServerSession>();
			s.Send((RmiID)2000, new Pack_ErrCode { errCode = ErrCode.Success });
			SendRecord(s, 2002, rival);
			s.Send((RmiID)2003, new Pack_MatchInfo { pvpTableID = pvpTableID, sessionIDs = new List<long>(match.SessionIDs) });
			s.Send((RmiID)2004, (Packable)null);
		}

		// The player's shot on its turn is scored by where it meets the target.
		private void OnMatchRelay(ServerSession s, MatchState match, Message msg)
		{
			CommonDefines.RelayProtocol protocol = (CommonDefines.RelayProtocol)msg.ReadInt32();
			long id = msg.ReadInt64();
			if (protocol != CommonDefines.RelayProtocol.OnFire || match.Ended || id != match.SessionIDs[match.Turn])
				return;
			ShootData shot = PackableUtil.Read<ShootData>(msg);
			Hit(s, match, shot);
		}

		// Rings from the centre (the distance in target radii): 10 in the middle, 1 at the edge, 0 off.
		private void Hit(ServerSession s, MatchState match, ShootData shot)
		{
			float r = (float)Math.Sqrt(shot.x * shot.x + shot.y * shot.y);
			Pack_HitSync hit = new Pack_HitSync { sessionID = match.SessionIDs[match.Turn] };
			hit.hitList.Add(new HitInfo { targetId = 1, point = r >= 1f ? 0 : 10 - (int)(r * 10f) });
			s.Send((RmiID)2006, hit);
			Scored(s, match, hit.hitList[0].point, r);
		}

		/// <summary>
		/// The turn's score counts for the set; the turn passes, the reserved items of the next
		/// player are used, and the next round begins, or after the last set (or the shoot-off)
		/// the match ends.
		/// </summary>
		private void Scored(ServerSession s, MatchState match, int point, float distance)
		{
			match.SetScores[match.Turn] += point;
			match.Distances[match.Turn] = distance;
			match.Turn = (match.Turn + 1) % match.SessionIDs.Count;
			match.TurnPings = 0;
			if (match.Extended && match.Turn == 0)
			{
				match.SetPoints[0] += match.Distances[0] < match.Distances[1] ? 1 : 0;
				match.SetPoints[1] += match.Distances[1] < match.Distances[0] ? 1 : 0;
				EndMatch(s, match);
				return;
			}
			if (++match.Shots % match.SessionIDs.Count == 0)
			{
				// A set won gives 2 points, a tied set 1 each.
				int diff = match.SetScores[0] - match.SetScores[1];
				match.SetPoints[0] += diff > 0 ? 2 : diff == 0 ? 1 : 0;
				match.SetPoints[1] += diff < 0 ? 2 : diff == 0 ? 1 : 0;
				match.SetScores = new int[2];
				if (match.Shots / match.SessionIDs.Count >= match.MaxSet)
				{
					match.Extended = match.SetPoints[0] == match.SetPoints[1];
					if (!match.Extended)
					{
						EndMatch(s, match);
						return;
					}
				}
			}
			s.Send((RmiID)2014, (Packable)null);
			if (match.Turn == 0)
			{
				foreach (int id in match.Reserved)
				{
					GameItem item = match.Lobby.Items.Find(r => r.TableID == id);
					if (item != null)
						item.DurablePoint--;
					s.Send((RmiID)1401, new Pack_UseItem { errCode = ErrCode.Success, sessionID = match.SessionIDs[0], tableID = id });
				}
				match.Reserved.Clear();
			}
			if (match.Turn == 1)
				Task.Delay(RivalShotDelay).ContinueWith(t => RivalShot(s, match));
		}

		// The rival draws and shoots at its own random aim around the centre.
		private void RivalShot(ServerSession s, MatchState match)
		{
			lock (Lock)
			{
				if (match.Ended || match.Turn != 1 || !m_matches.ContainsKey(s))
					return;
				double angle = m_random.NextDouble() * 2 * Math.PI, r = m_random.NextDouble() * 0.8;
				ShootData shot = new ShootData { x = (float)(r * Math.Cos(angle)), y = (float)(r * Math.Sin(angle)) };
				SendRelay(s, CommonDefines.RelayProtocol.OnPull, true);
				SendRelay(s, CommonDefines.RelayProtocol.OnFire, shot);
				Hit(s, match, shot);
			}
		}

		private void SendRelay(ServerSession s, CommonDefines.RelayProtocol protocol, object value)
		{
			Message msg = new Message();
			msg.Write((int)protocol);
			msg.Write(RivalSessionID);
			PackableUtil.Write(msg, value);
			s.Send(SessionManager.RmiRelay, msg);
		}

		/// <summary>
		/// More set points wins (a shoot-off won gives one more). The player pays the stage's entry and rent fees, the winner gets its
		/// reward, and the player's record of the mode counts the game (and the win).
		/// </summary>
		private void EndMatch(ServerSession s, MatchState match)
		{
			match.Ended = true;
			m_matches.Remove(s);
			s.MatchPlayers = null;
			LobbyPlayer l = match.Lobby;
			JsonElement stage;
			FindRow("PvPStageInfo_New3", match.StageID, out stage);
			long winner = match.SetPoints[0] > match.SetPoints[1] ? match.SessionIDs[0] : match.SetPoints[1] > match.SetPoints[0] ? match.SessionIDs[1] : 0;
			l.Data.Chip -= Int(stage, "EntryFee") + Int(stage, "RentFee");
			if (winner == l.Data.SessionID)
				l.Data.Chip += Int(stage, "RewardChip");
			PlayHistory history = l.Histories.Find(r => r.Type == Enum_PlayHistoryType.ScoreCount);
			if (history == null)
			{
				history = new PlayHistory { ID = l.Histories.Count + 1, Type = Enum_PlayHistoryType.ScoreCount };
				l.Histories.Add(history);
			}
			history.FirstCount++;
			if (winner == l.Data.SessionID)
				history.SecondCount++;
			SendRecord(s, 1301, l.Data);
			SendRecord(s, 1303, history);
			s.Send((RmiID)2007, new Pack_MatchEnd { winnerSessionID = winner });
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
	}
}
