// Stand-in for the game server's lobby record of one player: chips, cash, items, records, gifts,
// reward times, hot deals, the Facebook friends the client named and the notices it sent.
using System;
using System.Collections.Generic;
using NetworkCommon;

namespace GameServerStandIn
{
	public class LobbyPlayer
	{
		// Every archer starts with the basic bow and arrow, held and equipped.
		public static readonly int[] StartGear = { 101, 201 };

		public Player Data = new Player { NickName = "Guest", Level = 1, Chip = 50000, Cash = 100, Stamina = 5, EquipIdList = new List<int>(StartGear) };
		public List<GameItem> Items = new List<GameItem> { new GameItem { ID = 1, TableID = StartGear[0], DurablePoint = 1 }, new GameItem { ID = 2, TableID = StartGear[1], DurablePoint = 1 } };
		public List<PlayHistory> Histories = new List<PlayHistory>();
		public List<SingleHistory> SingleHistories = new List<SingleHistory>();
		public List<GiftInfo> Gifts = new List<GiftInfo>();
		public List<UserSocialGiftInfo> SocialGifts = new List<UserSocialGiftInfo>();
		public List<RankUserItem> RankRecords = new List<RankUserItem>();
		public List<string> FriendFBIDs = new List<string>();
		public Dictionary<CommonDefines.EUserConfigType, int> Config = new Dictionary<CommonDefines.EUserConfigType, int>();
		public List<PeriodRewardItem> PeriodRewards = new List<PeriodRewardItem>();
		public List<VideoAd> VideoAds = new List<VideoAd>();
		public List<HotdealScedule> Hotdeals = new List<HotdealScedule>();
		// Progressive video ads watched today (the day they count for).
		public int ProgressiveSequence;
		public DateTime ProgressiveDay = DateTime.UtcNow.Date;
		public int SagaStage;
		public TableHeader.Enum_SingleRewardType SagaReward;
		public int OfferwallClicks;
		public bool ExtendPingTime;
		public bool HaveFirstPurchaseReward;
		public int RankPropertyRequests;
		public int ShareRequests;
		// The friend's challenge, once sent; open until the player answers it.
		public RegistedFriendBattleInfo Challenge;
		public bool ChallengeOpen;
		public int FriendPings;
	}
}
