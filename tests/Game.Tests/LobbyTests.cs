/*
 * Sends lobby requests through GameObjectNetworkFrame to the test server (m_server) and checks
 * both the client state and what the server recorded. The constructor connects without
 * registering, so each test first sets the server's lists with Server and then calls Regist. Many
 * requests put up the loading panel, which blocks touches. TouchBlocked reads that panel, and
 * tests wait for it to close as the sign that a reply has been handled. Counters on m_lobby show
 * how many requests actually reached the server.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;
using NetworkCommon;
using TableHeader;
using UnityEngine;
using Xunit;

// Lobby requests through GameObjectNetworkFrame against the server stand-in.
public class LobbyTests : TestWorld
{
	public LobbyTests()
	{
		LoadTables();
		Scenes.MakeRoot();
		Connect();
	}

	private bool TouchBlocked()
	{
		// The loading panel being shown is treated as touches being blocked while a request waits
		// for its reply.
		return Panel<LoadingUI>("PanelLoading").IsIn;
	}

	[Fact]
	public void RecordThatComesTwiceIsUpdatedNotAdded()
	{
		Server(l =>
		{
			l.Items.Add(new GameItem { ID = 7, TableID = 501, DurablePoint = 3 });
			l.Histories.Add(new PlayHistory { ID = 1, FirstCount = 2 });
		});
		Regist();
		Server(l =>
		{
			// Index 2 is the added item, after the basic bow and arrow. The second Regist sends
			// the same records again, with new values, under the same ids.
			l.Items[2].DurablePoint = 5;
			l.Histories[0].FirstCount = 4;
		});
		Regist();

		UserData user = Singleton<UserManager>.Instance.LocalUser;
		// The basic bow and arrow, and the item.
		Assert.Equal(3, user.Items.Count);
		Assert.Equal(5, user.Items[2].DurablePoint);
		Assert.Single(user.Histories);
		Assert.Equal(4, user.Histories[0].FirstCount);
	}

	[Fact]
	public void BuyingWithChipsEquipsAndReleasesTouchBlockAndAnErrorPlaysTheErrorPath()
	{
		Regist();
		long chips = LocalPlayer.Chip;
		Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(101);
		Assert.True(TouchBlocked());
		// Buying 101 costs 30,000 chips and equips 102. The touch block must come down only after
		// the reply arrives.
		Assert.True(Host.RunUntil(() => LocalPlayer.EquipIdList.Contains(102) && !TouchBlocked()));
		Assert.Equal(chips - 30000, LocalPlayer.Chip);
		Assert.Contains(LocalPlayer.EquipGameList, r => r.TableID == 102);
		Assert.Empty(Singleton<HapticManager>.Instance.Played);

		// The bow is held now: a second purchase is refused.
		Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(101);
		// The refusal plays exactly one error haptic and charges nothing.
		Assert.True(Host.RunUntil(() => Singleton<HapticManager>.Instance.Played.Count == 1 && !TouchBlocked()));
		Assert.Equal(HapticManager.Type.Notification_error, Singleton<HapticManager>.Instance.Played[0]);
		Assert.Equal(chips - 30000, LocalPlayer.Chip);

		// A consumable goes to the items, not the equipment.
		Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(501);
		Assert.True(Host.RunUntil(() => !TouchBlocked()));
		Assert.Contains(Singleton<UserManager>.Instance.LocalUser.Items, r => r.TableID == 501);
		Assert.DoesNotContain(501, LocalPlayer.EquipIdList);

		// The shop's store button blocks touches while the unpaid store works: it fails, the block
		// goes, the error shows.
		bool blocked = false;
		// eventIn records that the block went up, because the store fails within the same click
		// and the block is down again before Click returns.
		Panel<LoadingUI>("PanelLoading").eventIn = () => blocked = true;
		UIObjectShopItem entry = new GameObject("entry").AddComponent<UIObjectShopItem>();
		entry.Activate(TableManager.GetData<TableHeader_Store_New4>(TableManager.TableType.Store_New4, 21), null);
		Click(entry, "btnBuy");
		Assert.True(blocked);
		Assert.False(TouchBlocked());
		Assert.True(Panel<PanelPopupMessage>("PanelPopupMessage").IsIn);
	}

	[Fact]
	public void GiftThatComesTwiceIsKeptOnceAndAPeriodRewardStartsItsCoolTime()
	{
		Server(l => l.Gifts.AddRange(new[] { new GiftInfo { id = 1 }, new GiftInfo { id = 2 } }));
		Regist();
		// The same two gifts come in twice and must be kept once each. Receiving gift 1 leaves
		// only gift 2.
		Regist();
		List<GiftInfo> gifts = Singleton<GlobalData>.Instance.GiftData.list;
		Assert.Equal(2, gifts.Count);

		Singleton<GameObjectNetworkFrame>.Instance.RequestRecvGift(1);
		Assert.True(Host.RunUntil(() => gifts.Count == 1 && !TouchBlocked()));
		Assert.Equal(2, gifts[0].id);

		// A period reward (500 chips) starts its cool time.
		long chips = LocalPlayer.Chip;
		Singleton<GameObjectNetworkFrame>.Instance.RequestRecvPeriodReward(1);
		Assert.True(Host.RunUntil(() => !TouchBlocked()));
		// The free-chip reward pays 500 chips, and its cool time must be more than three hours.
		Assert.True(Singleton<PeriodRewardManager>.Instance.GetCooldownTime(PeriodRewardManager.RewardType.FreeChip) > TimeSpan.FromHours(3));
		Assert.Equal(chips + 500, LocalPlayer.Chip);
	}

	[Fact]
	public void RankPropertiesGoAtMostOnceInTenSecondsAndRecordsAndOwnRecordFillTheRanking()
	{
		Server(l => l.RankRecords.Add(new RankUserItem { rankType = Enum_RankingType.Challenge, periodNumber = 1, SessionID = m_player.DatabaseID, Record = 12 }));
		Regist();
		Assert.True(Singleton<GameObjectNetworkFrame>.Instance.RequestRankProperties());
		// A second request within ten seconds returns false and sends nothing, so the server
		// counts one request.
		Assert.False(Singleton<GameObjectNetworkFrame>.Instance.RequestRankProperties());
		Assert.True(Host.RunUntil(() => Singleton<RankingManager>.Instance.GetRankProperty().Count == 1));
		Assert.Equal(1, m_lobby.RankPropertyRequests);
		Assert.Equal("1001", Singleton<GameObjectNetworkFrame>.Instance.challenge_preset[0]);

		Singleton<GameObjectNetworkFrame>.Instance.RequestPeriodRankRecord(Enum_RankingType.Challenge, 1);
		// The period record holds the player's own entry, and the ranking holds just that one
		// record.
		Assert.True(Host.RunUntil(() => Singleton<RankingManager>.Instance.GetMyItem(Enum_RankingType.Challenge, 1) != null));
		Assert.Single(Singleton<RankingManager>.Instance.GetRankData(Enum_RankingType.Challenge));

		// The own record reply holds the records of every period.
		Server(l => l.RankRecords.Add(new RankUserItem { rankType = Enum_RankingType.Challenge, periodNumber = 2, SessionID = m_player.DatabaseID, Record = 9 }));
		Singleton<GameObjectNetworkFrame>.Instance.RequestMyRankRecord();
		Assert.True(Host.RunUntil(() => Singleton<RankingManager>.Instance.GetMyItem(Enum_RankingType.Challenge, 2) != null));
	}

	[Fact]
	public void SingleStartKeepsTheLevelAndStaminaClearsThePendingFlag()
	{
		Regist();
		Singleton<GameObjectNetworkFrame>.Instance.SendSingleStart(Enum_SinglePlayType.Challenge, 1001, 0);
		// SendSingleStart keeps the level at 1 in pre_level.
		Assert.Equal(1, Singleton<GlobalData>.Instance.pre_level);
		Singleton<GlobalData>.Instance.request_stamina = true;
		// The flag is set by hand, and the stamina reply must clear it.
		Singleton<GameObjectNetworkFrame>.Instance.RequestStamina();
		Assert.True(Host.RunUntil(() => !Singleton<GlobalData>.Instance.request_stamina));

		Singleton<GlobalData>.Instance.selected_stage_index = 3;
		Singleton<GlobalData>.Instance.SaveSagaDataInLocal(new JSONSaga { stamina = 2 });
		Singleton<GameObjectNetworkFrame>.Instance.SendSagaStartVer2();
		// The saga start sends the selected stage (3). The end resets the server's stage to 0 and
		// records the reward type.
		Assert.True(Host.RunUntil(() => m_lobby.SagaStage == 3));
		Singleton<GameObjectNetworkFrame>.Instance.SendSagaEndVer2(Enum_SingleRewardType.Clear);
		Assert.True(Host.RunUntil(() => m_lobby.SagaStage == 0 && m_lobby.SagaReward == Enum_SingleRewardType.Clear));
	}

	[Fact]
	public void FriendPageFillsFriendVsManagerAndOnlyOnlineNotifyingFriendsLogIn()
	{
		// fa is online (a nonzero front session) and notifying. fb is offline. fc is online but
		// not notifying. The stranger is unknown to the server. This gives 2 online and one
		// notice, for fa.
		m_server.SocialPlayers["fa"] = new SocialFriendInfo { strFBUserID = "fa", i64FrontSessionID = 5, bIsNotify = true };
		m_server.SocialPlayers["fb"] = new SocialFriendInfo { strFBUserID = "fb", i64FrontSessionID = 0, bIsNotify = true };
		m_server.SocialPlayers["fc"] = new SocialFriendInfo { strFBUserID = "fc", i64FrontSessionID = 6, bIsNotify = false };
		Regist();
		FriendVsManager friends = Singleton<FriendVsManager>.Instance;
		Singleton<GameObjectNetworkFrame>.Instance.RequestNotifySocialFriends(new List<string> { "fa", "fb", "fc", "stranger" });
		Assert.True(Host.RunUntil(() => friends.OnlineCount == 2));
		Assert.Single(friends.m_listNoti);
		Assert.Equal("fa", friends.m_listNoti[0].strFBUserID);
		Assert.Null(friends.GetFriendDataInPage(1));

		Singleton<GameObjectNetworkFrame>.Instance.RequestFriendsInfoInPage(1);
		Assert.True(Host.RunUntil(() => friends.GetFriendDataInPage(1) != null));
		// The page lists the three known friends and leaves out the stranger.
		Assert.Equal(3, friends.GetFriendDataInPage(1).Count);
	}

	[Fact]
	public void ShareIsNotSentWhenTheDailyLimitIsZero()
	{
		Regist();
		Singleton<TableManager>.Instance.LoadTable(TableManager.TableType.CommonConfig, "[{\"Key\":\"FacebookShareRewardLimitPerDay\",\"Value1\":\"0\"}]");
		// With a daily limit of 0, the share is never sent. With a limit of 3, exactly one request
		// arrives, and the 20 frames that follow make sure no late second one comes.
		Singleton<GameObjectNetworkFrame>.Instance.RequestShareFacebook(CommonDefines.ESocialShareType.Equipment, 102);
		Singleton<TableManager>.Instance.LoadTable(TableManager.TableType.CommonConfig, "[{\"Key\":\"FacebookShareRewardLimitPerDay\",\"Value1\":\"3\"}]");
		Singleton<GameObjectNetworkFrame>.Instance.RequestShareFacebook(CommonDefines.ESocialShareType.Equipment, 102);
		Assert.True(Host.RunUntil(() => m_lobby.ShareRequests > 0));
		Host.RunUntil(() => false, 20);
		Assert.Equal(1, m_lobby.ShareRequests);
	}

	[Fact]
	public void PrivacyUpdateAppliesOnlyOnSuccess()
	{
		Regist();
		Assert.True(Singleton<UnityAdsManager>.Instance.IsInitialized);
		Assert.False(Singleton<UnityAdsManager>.Instance.GdprConsent);

		Singleton<GameObjectNetworkFrame>.Instance.RequestPrivacyPolicyUpdate(2);
		Assert.True(Host.RunUntil(() => Singleton<GlobalData>.Instance.privacy_policy == 2 && !TouchBlocked()));
		Assert.True(Singleton<UnityAdsManager>.Instance.GdprConsent);

		lock (m_server.Lock)
			m_server.On((RmiID)1309, (s, msg) => s.Send((RmiID)1313, new Pack_PrivacyPolicyUpdateResult { code = ErrCode.ID_OR_Key_MisMatch, updateOptionValue = 1 }));
		Singleton<GameObjectNetworkFrame>.Instance.RequestPrivacyPolicyUpdate(1);
		Assert.True(Host.RunUntil(() => !TouchBlocked()));
		Assert.Equal(2, Singleton<GlobalData>.Instance.privacy_policy);
		Assert.True(Singleton<UnityAdsManager>.Instance.GdprConsent);
	}

	[Fact]
	public void EachServerGroupSetsItsOfferwallEnvironment()
	{
		Regist();
		TapjoyManager.serverType[] expected = { TapjoyManager.serverType.DEV, TapjoyManager.serverType.DEV, TapjoyManager.serverType.BP_QA, TapjoyManager.serverType.MC_QA, TapjoyManager.serverType.REVIEW, TapjoyManager.serverType.LIVE };
		for (int i = 0; i < expected.Length; i++)
		{
			// Each of the six group names maps to its environment. The lambda reads i inside the
			// same iteration, so it checks that group's expected value.
			m_server.ServerGroup = CommonDefines.ServerGroupString[i];
			Singleton<GameObjectNetworkFrame>.Instance.RequestServerGroup();
			Assert.True(Host.RunUntil(() => TapjoyManager.Instance.ServerType == expected[i] && !TouchBlocked()));
		}
		// A name of no group leaves the environment as it was.
		m_server.ServerGroup = "none";
		Singleton<GameObjectNetworkFrame>.Instance.RequestServerGroup();
		Assert.True(Host.RunUntil(() => !TouchBlocked()));
		Assert.Equal(TapjoyManager.serverType.LIVE, TapjoyManager.Instance.ServerType);

		// A free spin draws a reward row and starts the free-spin video ad's cool time.
		long goods = LocalPlayer.Chip + LocalPlayer.Cash;
		Singleton<GameObjectNetworkFrame>.Instance.RequestRoulette(Enum_RouletteType.FreeRoulette);
		Assert.True(Host.RunUntil(() => LocalPlayer.Chip + LocalPlayer.Cash > goods && !Singleton<PeriodRewardManager>.Instance.IsAvailable(PeriodRewardManager.RewardType.VideoAd_FreeSpin)));
		// A hot deal schedule is asked for once.
		Singleton<GameObjectNetworkFrame>.Instance.RequestHotdealConditionUpdate(7);
		Assert.True(Host.RunUntil(() => Singleton<UserManager>.Instance.IsHotdealSchedule(7)));
		Singleton<GameObjectNetworkFrame>.Instance.RequestHotdealConditionUpdate(7);
		m_server.MatchUserCounts[2] = new MatchUserCountInfo { tableID = 2, waitUserCount = 4 };
		Singleton<GameObjectNetworkFrame>.Instance.RequestPvPUserCount();
		// The count reply has three entries. Entry 1 is table 2, whose wait count of 4 was set
		// just before the request.
		Assert.True(Host.RunUntil(() => Singleton<GameObjectNetworkFrame>.Instance.GetUserCount().Count == 3));
		Assert.Equal(4, Singleton<GameObjectNetworkFrame>.Instance.GetUserCount()[1].waitUserCount);
		Assert.Single(m_lobby.Hotdeals);
	}
}
