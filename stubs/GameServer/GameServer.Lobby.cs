// Stand-in for the game server's lobby replies to GameObjectNetworkFrame's requests: records after
// registration, equipment and purchases, gifts, period and video-ad rewards, rankings, single and saga
// play, social friends, roulette, hot deals, PvP user counts, server group, and the reply-less notices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Nettention.Proud;
using NetworkCommon;
using TableHeader;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		public string ServerGroup = "DEV";
		// Waiting and playing counts by PvP table id; tables without an entry count none.
		public readonly Dictionary<int, MatchUserCountInfo> MatchUserCounts = new Dictionary<int, MatchUserCountInfo>();
		private readonly Random m_random = new Random();
		// The Reward row the first-purchase reward gives.
		public int FirstPurchaseRewardID = 8;
		public List<RankProperty> RankProperties = new List<RankProperty> { new RankProperty { rankType = Enum_RankingType.Challenge, periodNumber = 1 } };
		// The players who play, by Facebook id, as friend lists report them.
		public readonly Dictionary<string, SocialFriendInfo> SocialPlayers = new Dictionary<string, SocialFriendInfo>();
		private readonly Dictionary<ServerPlayer, LobbyPlayer> m_lobby = new Dictionary<ServerPlayer, LobbyPlayer>();

		public LobbyPlayer GetLobby(ServerPlayer player)
		{
			LobbyPlayer lobby;
			if (!m_lobby.TryGetValue(player, out lobby))
			{
				lobby = new LobbyPlayer();
				lobby.Data.ID = player.DatabaseID;
				lobby.Data.SessionID = player.DatabaseID;
				m_lobby.Add(player, lobby);
			}
			return lobby;
		}

		private void AddLobbyHandlers()
		{
			// Registration as before, then the player's records.
			Action<ServerSession, Message> regist = m_handlers[RmiID.RmiID_ToClient_FrontServerRegist];
			On(RmiID.RmiID_ToClient_FrontServerRegist, (s, msg) =>
			{
				regist(s, msg);
				if (m_registered.Contains(s))
					SendRecords(s);
			});
			On<Pack_ListInt32>((RmiID)1403, OnEquip);
			On<Pack_Purchase>((RmiID)1400, OnPurchase);
			On<Pack_Int32>((RmiID)1402, (s, p) => Lobby(s, l =>
				new Pack_ErroCodeInt32 { errCode = l.Items.Exists(r => r.TableID == p.integer) ? ErrCode.Success : ErrCode.NotExist_Item, integer = p.integer }));
			On<Pack_String>((RmiID)1304, (s, p) => Lobby(s, l =>
			{
				ErrCode code = string.IsNullOrWhiteSpace(p.str) ? ErrCode.Invalid_NickName : ErrCode.Success;
				if (code == ErrCode.Success)
				{
					l.Data.NickName = p.str;
					SendRecord(s, 1301, l.Data);
				}
				s.Send((RmiID)1305, new Pack_ErrCode { errCode = code });
				return null;
			}));
			On<Pack_Int64>((RmiID)1500, (s, p) => Lobby(s, l =>
			{
				l.Gifts.RemoveAll(r => r.id == p.bigInt);
				s.Send((RmiID)1502, new Pack_RewardItems { rewardID = p.bigInt });
				return null;
			}));
			On<Pack_Int32>((RmiID)1501, OnRecvPeriodReward);
			On<Pack_Bool>((RmiID)1502, (s, p) => Lobby(s, l =>
			{
				Pack_RecvFirstPurchaseRewardResult reply = new Pack_RecvFirstPurchaseRewardResult { errCode = l.HaveFirstPurchaseReward ? ErrCode.Success : ErrCode.NotExist_Item };
				JsonElement row;
				// The reward row's chips and cash are given and reported in the reply.
				if (l.HaveFirstPurchaseReward && FindRow("Reward", FirstPurchaseRewardID, out row))
				{
					GiveReward(s, l, FirstPurchaseRewardID);
					if (Int(row, "Chip") > 0)
						reply.updatePlayerStat[CommonDefines.EPlayerStat.Chip] = Int(row, "Chip");
					if (Int(row, "Cash") > 0)
						reply.updatePlayerStat[CommonDefines.EPlayerStat.Cash] = Int(row, "Cash");
				}
				l.HaveFirstPurchaseReward = false;
				s.Send((RmiID)1505, reply);
				return null;
			}));
			On((RmiID)2500, (s, msg) => Lobby(s, l =>
			{
				l.RankPropertyRequests++;
				s.Send((RmiID)2500, new Pack_RankProperty { errCode = ErrCode.Success, nowProperty = RankProperties, presetID = 1, isAvailableInThisVersion = true });
				return null;
			}));
			On<Pack_RankInfo>((RmiID)2501, (s, p) => Lobby(s, l =>
			{
				List<RankUserItem> list = new List<RankUserItem>();
				foreach (LobbyPlayer other in m_lobby.Values)
					list.AddRange(other.RankRecords.FindAll(r => r.rankType == p.rankType && r.periodNumber == p.periodNumber));
				list.Sort((a, b) => b.Record.CompareTo(a.Record));
				return new Pack_RankRecord { code = ErrCode.Success, rankType = p.rankType, list = list };
			}));
			On((RmiID)2502, (s, msg) => Lobby(s, l => Reply(s, 2502, new Pack_MyRecord { sessionID = l.Data.SessionID, list = l.RankRecords })));
			On<Pack_SingleStart>((RmiID)1900, (s, p) => Reply(s, 1900, new Pack_ErrCode { errCode = ErrCode.Success }));
			On<Pack_SingleStart>((RmiID)1907, (s, p) => Reply(s, 1900, new Pack_ErrCode { errCode = ErrCode.Success }));
			// Saga start and end, then their second form: a start with no heart left is played with a video ad.
			On((RmiID)1903, (s, msg) => Reply(s, 1903, null));
			On((RmiID)1904, (s, msg) => Reply(s, 1904, null));
			On<Pack_SAGAStartVer2>((RmiID)1905, (s, p) => Lobby(s, l =>
			{
				l.SagaStage = p.i32StageID;
				return Reply(s, p.i32HeartCnt > 0 ? 1903 : 1703, p.i32HeartCnt > 0 ? null : new Pack_ErrCode { errCode = ErrCode.Success });
			}));
			On<Pack_SAGAEndVer2>((RmiID)1906, (s, p) => Lobby(s, l =>
			{
				l.SagaStage = 0;
				l.SagaReward = p.eRewardType;
				return Reply(s, 1904, null);
			}));
			On<Pack_RequestRoulette>((RmiID)1406, OnRoulette);
			On<Pack_RequestRoulette>((RmiID)1408, OnRoulette);
			// The free-spin video ad starts its cool time now.
			On<Pack_RequestInitializeFreeRouletteVideoAd>((RmiID)1409, (s, p) => Lobby(s, l =>
			{
				VideoAd ad = new VideoAd { tableID = RewardCenterID("VideoAd_FreeSpin"), updateDateTime = DateTime.UtcNow };
				l.VideoAds.RemoveAll(r => r.tableID == ad.tableID);
				l.VideoAds.Add(ad);
				return Reply(s, 1702, new Pack_VideoAdUpdateResult { videoAd = ad });
			}));
			On<Pack_RequestUpdateHotdealCondition>((RmiID)1600, (s, p) => Lobby(s, l =>
			{
				HotdealScedule deal = l.Hotdeals.Find(r => r.scheduleID == p.scheduleID);
				if (deal == null)
				{
					deal = new HotdealScedule { ID = l.Hotdeals.Count + 1, scheduleID = p.scheduleID, createDateTime = DateTime.UtcNow };
					l.Hotdeals.Add(deal);
				}
				deal.updateDateTime = DateTime.UtcNow;
				return Reply(s, 1601, new Pack_ResultUpdateHotdealCondition { hotdealScedule = deal });
			}));
			On((RmiID)2010, (s, msg) =>
			{
				Pack_MatchUserCount reply = new Pack_MatchUserCount();
				foreach (JsonElement row in Rows("PvPStageInfo_New3"))
				{
					MatchUserCountInfo info;
					reply.lists.Add(MatchUserCounts.TryGetValue(Int(row, "ID"), out info) ? info : new MatchUserCountInfo { tableID = Int(row, "ID") });
				}
				Reply(s, 2015, reply);
			});
			On((RmiID)3518, (s, msg) => Lobby(s, l => Reply(s, 2023, new Pack_NotifyProgressiveVideoADInfo { SequenceID = Progressive(l) })));
			On<Pack_RewardProgressiveVideoAD>((RmiID)3517, OnRewardProgressiveVideoAD);
			// Notices without a reply: kept in the player's record.
			On<Pack_ABTestGroupInfo>((RmiID)3515, (s, p) => Lobby(s, l => null));
			On((RmiID)3516, (s, msg) => Lobby(s, l => { l.OfferwallClicks++; return null; }));
			On<Pack_Bool>((RmiID)3000, (s, p) => Lobby(s, l => { l.ExtendPingTime = p.flag; return null; }));
			On<Pack_CompleteChangeServer>((RmiID)3508, (s, p) => Lobby(s, l => null));
			On<Pack_SingleEndResult>((RmiID)1902, (s, p) => Reply(s, 1902, new Pack_SingleResult { errCode = ErrCode.Success, endTicks = DateTime.UtcNow.Ticks }));
			On((RmiID)1306, (s, msg) => s.Send((RmiID)1308, new Pack_ErrCode { errCode = ErrCode.Success }));
			On<Pack_ListString>((RmiID)3500, OnNotifySocialFriends);
			On<Pack_Int16>((RmiID)3501, OnFriendsInPage);
			On<Pack_InviteSocialFriendInfo>((RmiID)3511, (s, p) => Reply(s, 3516, new Pack_ErrCode { errCode = ErrCode.Success }));
			On<Pack_SocialShareInfo>((RmiID)3510, (s, p) => Lobby(s, l =>
			{
				l.ShareRequests++;
				s.Send((RmiID)3515, new Pack_ErrCode { errCode = ErrCode.Success });
				return null;
			}));
			On<Pack_ListString>((RmiID)3512, (s, p) => Reply(s, 3517, new Pack_ErrCode { errCode = ErrCode.Success }));
			On<Pack_ListString>((RmiID)3513, (s, p) => Reply(s, 3518, new Pack_ErrCode { errCode = ErrCode.Success }));
			On<Pack_Int64>((RmiID)3514, (s, p) => Lobby(s, l =>
			{
				ErrCode code = l.SocialGifts.RemoveAll(r => r.i64GiftID == p.bigInt) > 0 ? ErrCode.Success : ErrCode.NotExist_Item;
				s.Send((RmiID)3519, new Pack_ResultRecvSocialGift { eErrCode = code, i64GiftID = p.bigInt });
				return null;
			}));
			On<Pack_UpdateUserConfigInfo>((RmiID)3509, (s, p) => Lobby(s, l =>
			{
				l.Config[p.eUserConfigType] = p.i32Value;
				s.Send((RmiID)3510, new Pack_UserConfigInfo { DicUserConfigInfo = l.Config });
				return null;
			}));
			On((RmiID)1410, (s, msg) => s.Send((RmiID)1704, new Pack_String { str = ServerGroup }));
		}

		// Runs the handler with the sender's lobby record; no reply to a connection not logged in.
		private Packable Lobby(ServerSession s, Func<LobbyPlayer, Packable> handler)
		{
			return s.Player == null ? null : handler(GetLobby(s.Player));
		}

		private Packable Reply(ServerSession s, int id, Packable reply)
		{
			if (s.Player != null)
				s.Send((RmiID)id, reply);
			return null;
		}

		// A record is sent as its raw fields; the client reads it into its own object.
		private void SendRecord(ServerSession s, int id, object record)
		{
			Message msg = new Message();
			PackableUtil.Write(msg, record);
			s.Send((RmiID)id, msg);
		}

		private void SendRecords(ServerSession s)
		{
			LobbyPlayer l = GetLobby(s.Player);
			SendRecord(s, 1301, l.Data);
			foreach (PlayHistory history in l.Histories)
				SendRecord(s, 1303, history);
			foreach (GameItem item in l.Items)
				SendRecord(s, 1304, item);
			foreach (SingleHistory history in l.SingleHistories)
				SendRecord(s, 1306, history);
			s.Send((RmiID)1501, new Pack_Gift { list = l.Gifts });
			s.Send((RmiID)3514, new Pack_UserSocialGiftInfo { listUserSocialGiftInfo = l.SocialGifts });
			s.Send((RmiID)1506, new Pack_Bool { flag = l.HaveFirstPurchaseReward });
			s.Send((RmiID)1503, new Pack_PeriodRewardItem { list = l.PeriodRewards });
			s.Send((RmiID)1701, new Pack_NotifyVideoAdInfo { videoAdInfoList = l.VideoAds });
			s.Send((RmiID)1600, new Pack_HotdealConditionInfo { hotdealSceduleList = l.Hotdeals });
			s.Send((RmiID)2023, new Pack_NotifyProgressiveVideoADInfo { SequenceID = Progressive(l) });
		}

		/// <summary>
		/// A reward center row's reward, once its cool time has passed since the last one: the reward
		/// goes out with the player record, the new time as a 1503 entry, then the result.
		/// </summary>
		private Packable OnRecvPeriodReward(ServerSession s, Pack_Int32 p)
		{
			return Lobby(s, l =>
			{
				JsonElement row;
				PeriodRewardItem item = l.PeriodRewards.Find(r => r.TableID == p.integer);
				ErrCode code = ErrCode.Success;
				if (!FindRow("RewardCenter_New", p.integer, out row))
					code = ErrCode.NotExist_Item;
				else if (item != null && item.LastUpdatedTime + StaticUtil.StringToTimeSpan(row.GetProperty("CoolTime").GetString()) > DateTime.UtcNow)
					code = ErrCode.PeriodReward_Need_MoreTime;
				if (code == ErrCode.Success)
				{
					if (item == null)
					{
						// Its fields are protected: a new entry is read from its encoding, as the client reads it.
						Message msg = new Message();
						msg.Write(p.integer);
						msg.Write(0L);
						item = PackableUtil.Read<PeriodRewardItem>(msg);
						l.PeriodRewards.Add(item);
					}
					item.SetLastUpdatedTime(DateTime.UtcNow);
					GiveReward(s, l, Int(row, "RewardID"));
					s.Send((RmiID)1503, new Pack_PeriodRewardItem { list = new List<PeriodRewardItem> { item } });
				}
				return Reply(s, 1504, new Pack_PeriodResult { errCode = code, requestTableID = p.integer });
			});
		}

		// A spin draws one of the reward rows and gives it.
		private Packable OnRoulette(ServerSession s, Pack_RequestRoulette p)
		{
			return Lobby(s, l =>
			{
				List<JsonElement> rows = Rows("Reward");
				Pack_ResultRoulette reply = new Pack_ResultRoulette { code = rows.Count > 0 ? ErrCode.Success : ErrCode.NotExist_Item };
				if (rows.Count > 0)
				{
					reply.rewardId = Int(rows[m_random.Next(rows.Count)], "ID");
					GiveReward(s, l, reply.rewardId);
				}
				return Reply(s, 1406, reply);
			});
		}

		// Slot numbers go from 1 in order, one a day each; the reward goes out, then the next sequence.
		private Packable OnRewardProgressiveVideoAD(ServerSession s, Pack_RewardProgressiveVideoAD p)
		{
			return Lobby(s, l =>
			{
				int done = Progressive(l);
				ErrCode code = ErrCode.Success;
				JsonElement row;
				if (done >= Rows("ProgressiveVideoAds").Count)
					code = ErrCode.ProgressiveVideoAD_Error_Aleady_Play_All_VideoAD;
				else if (p.SequenceID != done + 1)
					code = done == 0 ? ErrCode.ProgressiveVideoAD_Error_Reset_SequenceID : ErrCode.ProgressiveVideoAD_Error_Invalid_SequenceID;
				else if (FindRow("ProgressiveVideoAds", p.SequenceID, out row))
				{
					l.ProgressiveSequence = p.SequenceID;
					GiveReward(s, l, Int(row, "RewardID"));
					s.Send((RmiID)2023, new Pack_NotifyProgressiveVideoADInfo { SequenceID = l.ProgressiveSequence });
				}
				return Reply(s, 2024, new Pack_RewardProgressiveVideoADResult { Code = code, SequenceID = p.SequenceID });
			});
		}

		// The watched count, back to 0 on a new day.
		private static int Progressive(LobbyPlayer l)
		{
			if (l.ProgressiveDay != DateTime.UtcNow.Date)
			{
				l.ProgressiveDay = DateTime.UtcNow.Date;
				l.ProgressiveSequence = 0;
			}
			return l.ProgressiveSequence;
		}

		private void GiveReward(ServerSession s, LobbyPlayer l, int rewardID)
		{
			JsonElement row;
			if (!FindRow("Reward", rewardID, out row))
				return;
			l.Data.Chip += Int(row, "Chip");
			l.Data.Cash += Int(row, "Cash");
			SendRecord(s, 1301, l.Data);
		}

		private int RewardCenterID(string key)
		{
			JsonElement row = Rows("RewardCenterKey").Find(r => r.GetProperty("Key").GetString() == key);
			return row.ValueKind == JsonValueKind.Undefined ? 0 : Int(row, "RewardCenterID");
		}

		// Only held items can be equipped; the new equipment goes out with the player record.
		private Packable OnEquip(ServerSession s, Pack_ListInt32 p)
		{
			return Lobby(s, l =>
			{
				ErrCode code = p.list.TrueForAll(id => l.Items.Exists(r => r.TableID == id)) ? ErrCode.Success : ErrCode.NotExist_Item;
				if (code == ErrCode.Success)
				{
					l.Data.EquipIdList = new List<int>(p.list);
					SendRecord(s, 1301, l.Data);
				}
				return new Pack_ErrCode { errCode = code };
			});
		}

		/// <summary>
		/// A shop entry bought with chips or cash (or a store receipt, once): the price is taken, the
		/// goods given, an equipment piece replaces the equipped one of its kind.
		/// </summary>
		private Packable OnPurchase(ServerSession s, Pack_Purchase p)
		{
			return Lobby(s, l =>
			{
				Pack_PurchaseItems reply = new Pack_PurchaseItems { shopID = p.shopId };
				JsonElement row;
				if (!FindRow("Store_New4", p.shopId, out row))
					reply.errCode = ErrCode.NotExist_Item;
				else if (!string.IsNullOrEmpty(p.receipt))
				{
					if (RestoredReceipts.Contains(p.receipt))
						reply.errCode = ErrCode.Receipt_Verify_Duplicated;
					else
						RestoredReceipts.Add(p.receipt);
				}
				else if (l.Data.Chip < Int(row, "Chip") || l.Data.Cash < Int(row, "Cash"))
					reply.errCode = ErrCode.NotEnough_Money;
				int itemID = reply.errCode == ErrCode.Success ? Int(row, "ItemTableID") : 0;
				if (itemID > 0 && l.Items.Exists(r => r.TableID == itemID) && row.GetProperty("ProductFamily").GetString() == "Equipment")
					reply.errCode = ErrCode.AlreadyHaveItem;
				if (reply.errCode != ErrCode.Success)
					return reply;

				if (string.IsNullOrEmpty(p.receipt))
				{
					l.Data.Chip -= Int(row, "Chip");
					l.Data.Cash -= Int(row, "Cash");
				}

				int amount = Int(row, "Amount");
				switch (row.GetProperty("ProductFamily").GetString())
				{
					case "Chips": l.Data.Chip += amount; break;
					case "Cash": l.Data.Cash += amount; break;
					case "Hearts": l.Data.Stamina += amount; break;
					default:
						if (itemID <= 0)
							break;
						GameItem item = l.Items.Find(r => r.TableID == itemID);
						if (item == null)
						{
							item = new GameItem { ID = 1000 + l.Items.Count, TableID = itemID };
							l.Items.Add(item);
						}
						item.DurablePoint += amount;
						reply.updateInfos.Add(new ItemUpdateInfo { tableId = itemID, amount = amount });
						Equip(l, itemID);
						SendRecord(s, 1304, item);
						break;
				}
				SendRecord(s, 1301, l.Data);
				return reply;
			});
		}

		private void Equip(LobbyPlayer l, int itemID)
		{
			JsonElement item;
			if (!FindRow("ItemBase", itemID, out item))
				return;
			string type = item.GetProperty("ItemType").GetString();
			if (type != "Bow" && type != "Arrow")
				return;
			l.Data.EquipIdList.RemoveAll(id => { JsonElement e; return FindRow("ItemBase", id, out e) && e.GetProperty("ItemType").GetString() == type; });
			l.Data.EquipIdList.Add(itemID);
		}

		// The named Facebook friends who play, with their state; the list is kept for paging.
		private Packable OnNotifySocialFriends(ServerSession s, Pack_ListString p)
		{
			return Lobby(s, l =>
			{
				l.FriendFBIDs = p.listString.FindAll(id => SocialPlayers.ContainsKey(id));
				Pack_SocialFriendInfo reply = new Pack_SocialFriendInfo();
				foreach (string id in l.FriendFBIDs)
					reply.listSocialFriendInfo.Add(SocialPlayers[id]);
				s.Send((RmiID)3508, reply);
				return null;
			});
		}

		// 20 friends a page, pages from 1.
		private Packable OnFriendsInPage(ServerSession s, Pack_Int16 p)
		{
			return Lobby(s, l =>
			{
				Pack_SocialFriendInfoInPage reply = new Pack_SocialFriendInfoInPage { i16PageNum = p.i16Value, eErrCode = ErrCode.Success };
				int first = (p.i16Value - 1) * FriendVsManager.FRIENDS_PER_PAGE;
				for (int i = first; i >= 0 && i < l.FriendFBIDs.Count && i < first + FriendVsManager.FRIENDS_PER_PAGE; i++)
					reply.listSocialFriendInfo.Add(SocialPlayers[l.FriendFBIDs[i]]);
				s.Send((RmiID)3500, reply);
				return null;
			});
		}

		private bool FindRow(string table, int id, out JsonElement row)
		{
			row = Rows(table).Find(e => e.GetProperty("ID").GetInt32() == id);
			return row.ValueKind != JsonValueKind.Undefined;
		}

		private List<JsonElement> Rows(string table)
		{
			string file = Path.Combine(TablesPath, table + ".json");
			List<JsonElement> rows = new List<JsonElement>();
			if (File.Exists(file))
				rows.AddRange(JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray());
			return rows;
		}

		private static int Int(JsonElement row, string name)
		{
			return row.GetProperty(name).GetInt32();
		}
	}
}
