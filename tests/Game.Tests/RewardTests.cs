/*
 * Plays the reward, shop, exchange and reset popups and the profile widgets against a server
 * reached through Connect. The tests check labels, shown objects, the chip and cash totals on
 * LocalPlayer, and counters kept on the server side. Each test starts with loaded tables, a fresh
 * root and privacy_policy 0, so no targeted-ad question appears unless a test sets it to 1; most
 * tests call Regist before opening popups. Server replies arrive asynchronously, so checks after a
 * click wait with Host.RunUntil. A negative check runs a fixed number of frames with RunUntil(()
 * => false, n), so a refused request has had time to change nothing.
 */
using System;
using System.Collections.Generic;
using NetworkCommon;
using TableHeader;
using UnityEngine;
using Xunit;

// Reward and shop popups and the profile widgets, against the server stand-in.
public class RewardTests : TestWorld
{
	public RewardTests()
	{
		LoadTables();
		Scenes.MakeRoot();
		// The targeted-ad test sets this back to 1 before each click that should raise the
		// question.
		Singleton<GlobalData>.Instance.privacy_policy = 0;
		Connect();
	}

	[Fact]
	public void RewardCenterGivesFreeChipsThenVideoChipsThroughTypeCompleteAndAgain()
	{
		Regist();
		// chips is the base for every total below. The free chips pay 500, the free-chip video 500
		// more, and the center's video 1,000, giving chips+2000 in all.
		long chips = LocalPlayer.Chip;
		PanelPopupRewardCenter center = Open<PanelPopupRewardCenter>("PanelPopupRewardCenter");
		Assert.True(Shown(center, "btnReward"));
		Assert.False(Shown(center, "btnWait"));
		Assert.Equal("500 Free Chips", Label(center, "labelRewardChip"));
		Assert.Equal("1,000 Free Chips", Label(center, "labelRewardVedio"));

		// Free chips; the free-chip video is ready too, so the reward type popup takes over.
		Assert.True(UIScreen.Click("btnReward"));
		PanelPopupRewardType type = Panel<PanelPopupRewardType>("PanelPopupRewardType");
		// The wait covers both the popup appearing and the server paying 500.
		Assert.True(Host.RunUntil(() => type.IsIn && LocalPlayer.Chip == chips + 500));
		Assert.False(center.IsIn);
		Assert.Equal("+500", Label(type, "labelCoin"));

		Click(type, "btnVideo");
		PanelPopupRewardComplete complete = Panel<PanelPopupRewardComplete>("PanelPopupRewardComplete");
		// The video from the type popup brings the total to chips+1000. The complete popup shows
		// that video's 500, not the running total.
		Assert.True(Host.RunUntil(() => complete.IsIn && LocalPlayer.Chip == chips + 1000));
		Assert.False(type.IsIn);
		Assert.Equal("500", Label(complete, "labelCoin"));
		Assert.Equal("FreeChipVideo get_reward Chip 500", Singleton<MCGoliathManager>.Instance.LastVideoADEvent);
		Click(complete, "btnOk");
		Assert.False(complete.IsIn);

		// Back in the center the free chips wait out their cool time; the video still pays.
		UIPopupPanelManager.PlayPopup(center);
		// The free chips are now cooling down, so btnWait replaces btnReward. After a step updates
		// the timer, it reads 03:59 and some seconds, which is just under four hours.
		Assert.True(Shown(center, "btnWait"));
		Assert.False(Shown(center, "btnReward"));
		Host.Step();
		Assert.StartsWith("03:59:", Label(center, "labelTimer"));
		Click(center, "btnVideo");
		PanelPopupRewardAgain again = Panel<PanelPopupRewardAgain>("PanelPopupRewardAgain");
		// The center's own video pays 1,000, bringing the total to chips+2000, and closes the
		// center in favour of the again popup.
		Assert.True(Host.RunUntil(() => again.IsIn && LocalPlayer.Chip == chips + 2000));
		Assert.False(center.IsIn);
		Assert.Equal("1,000", Label(again, "labelCoin"));
		Assert.Equal("Watch another video for 1,000 chips?", Label(again, "labelMsg"));

		// Another video before the video's cool time is refused by the server: nothing is given.
		Click(again, "btnOk");
		// Sixty frames pass with the total still at chips+2000. The event string is still the one
		// from the first Video reward, so no second reward was recorded.
		Host.RunUntil(() => false, 60);
		Assert.Equal(chips + 2000, LocalPlayer.Chip);
		Assert.Equal("Video get_reward Chip 1000", Singleton<MCGoliathManager>.Instance.LastVideoADEvent);
	}

	[Fact]
	public void WaitingFreeChipsTurnBackToTheRewardButtonWhenTheCoolTimeEnds()
	{
		Regist();
		DateTime now = Singleton<GlobalData>.Instance.GetServerTime();
		// The free-chip reward (tableID 1) is marked as taken four hours ago less half a second.
		// It is still cooling down when the center opens and leaves that state about half a second
		// later, which RunUntil watches for.
		Singleton<PeriodRewardManager>.Instance.UpdateRewardTick(new VideoAd { tableID = 1, updateDateTime = now.AddHours(-4).AddSeconds(0.5) });
		PanelPopupRewardCenter center = Open<PanelPopupRewardCenter>("PanelPopupRewardCenter");
		Assert.True(Shown(center, "btnWait"));
		Assert.True(Host.RunUntil(() => Shown(center, "btnReward") && !Shown(center, "btnWait")));
	}

	[Fact]
	public void TargetedAdQuestionComesFirstAndARefusalBlocksTheVideoWhenConfigSaysSo()
	{
		Regist();
		long chips = LocalPlayer.Chip;
		// With 1, btnVideo asks the targeted-ad question before any video plays.
		Singleton<GlobalData>.Instance.privacy_policy = 1;
		PanelPopupRewardType type = Open<PanelPopupRewardType>("PanelPopupRewardType");
		Click(type, "btnVideo");
		PanelPopupTargetedAd ask = Panel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
		Assert.True(ask.IsIn);

		// This config value is changed in the loaded table. With it at 0, answering No shows the
		// refusal message instead of a video, and no chips are paid.
		TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo").Value1 = "0";
		Click(ask, "btnNo");
		PanelPopupMessage msg = Panel<PanelPopupMessage>("PanelPopupMessage");
		Assert.True(Host.RunUntil(() => msg.IsIn));
		Assert.Contains("Ads are not available without consent.", UIScreen.Print());
		Assert.Equal(chips, LocalPlayer.Chip);

		// Consent plays the video at once.
		Singleton<GlobalData>.Instance.privacy_policy = 1;
		Click(type, "btnVideo");
		Click(ask, "btnYes");
		// Yes plays the video directly: the complete popup shows and 500 chips are paid.
		Assert.True(Host.RunUntil(() => Panel<PanelPopupRewardComplete>("PanelPopupRewardComplete").IsIn && LocalPlayer.Chip == chips + 500));

		// The again popup and the video center show the same refusal, the center for its offerwall too.
		type.Out();
		PanelPopupRewardAgain again = Panel<PanelPopupRewardAgain>("PanelPopupRewardAgain");
		again.SetData(PeriodRewardManager.RewardType.Video);
		PanelPopupRewardCenterOfferwall2 center = Panel<PanelPopupRewardCenterOfferwall2>("PanelPopupRewardCenterOfferwall2");
		// Each pair is a popup and the button that starts a video or the offerwall. Every one must
		// ask the question and show the same refusal on No. msg is taken out first, so RunUntil
		// sees it come in again.
		foreach ((UIPopupPanel popup, string button) in new (UIPopupPanel, string)[] { (again, "btnOk"), (center, "btnOfferwall"), (center, "btnVideo0") })
		{
			msg.Out();
			UIPopupPanelManager.PlayPopup(popup);
			Singleton<GlobalData>.Instance.privacy_policy = 1;
			Click(popup, button);
			Click(ask, "btnNo");
			// The button name is the failure message, so it tells which case failed.
			Assert.True(Host.RunUntil(() => msg.IsIn), button);
			popup.Out();
		}
	}

	[Fact]
	public void OfferwallCenterOpensTheOfferwallAndGivesFreeChipsOnce()
	{
		Regist();
		long chips = LocalPlayer.Chip;
		PanelPopupRewardCenterOfferwall center = Open<PanelPopupRewardCenterOfferwall>("PanelPopupRewardCenterOfferwall");
		// Opening the center connects the offerwall SDK with the key offerwall-test.
		Assert.True(Host.RunUntil(() => TapjoyUnity.Tapjoy.IsConnected));
		Assert.Equal("offerwall-test", TapjoyUnity.Tapjoy.SdkKey);

		Click(center, "btnOfferwall");
		// The server counters are read while holding m_server.Lock. The click must be counted
		// exactly once, and ExtendPingTime must be false by then.
		Assert.True(Host.RunUntil(() => { lock (m_server.Lock) return m_lobby.OfferwallClicks == 1 && !m_lobby.ExtendPingTime; }));
		Assert.False(Panel<LoadingUI>("PanelLoading").IsIn);

		// btnReward leads to the type popup. Thirty more frames confirm that exactly 500 chips
		// arrived and that the center closed.
		Click(center, "btnReward");
		Assert.True(Host.RunUntil(() => Panel<PanelPopupRewardType>("PanelPopupRewardType").IsIn));
		Host.RunUntil(() => false, 30);
		Assert.Equal(chips + 500, LocalPlayer.Chip);
		Assert.False(center.IsIn);

		// A failed request takes the click's touch block down, in either center.
		TapjoyUnity.TJPlacement.RequestError = "network error";
		foreach (UIPopupPanel popup in new UIPopupPanel[] { center, Panel<PanelPopupRewardCenterOfferwall2>("PanelPopupRewardCenterOfferwall2") })
		{
			UIPopupPanelManager.PlayPopup(popup);
			Click(popup, "btnOfferwall");
			Assert.False(Panel<LoadingUI>("PanelLoading").IsIn);
			popup.Out();
		}
		TapjoyUnity.TJPlacement.RequestError = null;
	}

	[Fact]
	public void ProgressiveVideosUnlockInOrderAndAnOutOfStepRewardIsRefused()
	{
		Regist();
		long chips = LocalPlayer.Chip;
		PanelPopupRewardCenterOfferwall2 center = Open<PanelPopupRewardCenterOfferwall2>("PanelPopupRewardCenterOfferwall2");
		// At first only slot 0 is playable, and the later slots show locks. The labels come from
		// the tables: slot 0 gives 300 chips and slot 2 gives 5 cash.
		Assert.True(Shown(center, "btnVideo0"));
		Assert.True(Shown(center, "btnVideoLock1") && Shown(center, "btnVideoLock3"));
		Assert.Equal("300 Chips!", Label(center, "labelVideo0"));
		Assert.Equal("5 Cash!", Label(center, "labelVideo2"));

		// A later slot does nothing until its turn.
		Click(center, "btnVideo2");
		Click(center, "btnVideo0");
		PanelPopupRewardComplete complete = Panel<PanelPopupRewardComplete>("PanelPopupRewardComplete");
		// Once slot 0 is paid, it shows as cleared, slot 1 unlocks and slot 2 stays locked. The
		// complete popup shows 300, and chips rise by exactly 300.
		Assert.True(Host.RunUntil(() => complete.IsIn && Shown(center, "btnVideoClear0") && !Shown(center, "btnVideoLock1")));
		Assert.Equal(chips + 300, LocalPlayer.Chip);
		Assert.Equal("300", Label(complete, "labelCoin"));
		Assert.False(Shown(center, "btnVideo0"));
		Assert.True(Shown(center, "btnVideoLock2"));
		Click(complete, "btnOk");

		// The server counts two already: slot 2 is out of step and only a message shows.
		Server(l => l.ProgressiveSequence = 2);
		Click(center, "btnVideo1");
		PanelPopupMessage msg = Panel<PanelPopupMessage>("PanelPopupMessage");
		Assert.True(Host.RunUntil(() => msg.IsIn));
		Assert.Contains("The video reward could not be given.", UIScreen.Print());
		Assert.Equal(chips + 300, LocalPlayer.Chip);
	}

	[Fact]
	public void FirstPurchaseRewardIsReceivedOnceThenTheShopIsOffered()
	{
		// The flag is set before Regist, so the registered player starts with the reward pending.
		Server(l => l.HaveFirstPurchaseReward = true);
		Regist();
		long chips = LocalPlayer.Chip;
		PanelPopupFirstPurchase popup = Open<PanelPopupFirstPurchase>("PanelPopupFirstPurchase");
		Assert.True(Shown(popup, "btnReward"));
		Assert.False(Shown(popup, "btnShop"));
		Click(popup, "btnReward");
		Assert.True(Host.RunUntil(() => !popup.IsIn && !Singleton<GlobalData>.Instance.HaveFristPurchaseReward));
		// Receiving pays 3,000, clears HaveFristPurchaseReward and shows the get-item popup with
		// x3,000.
		Assert.Equal(chips + 3000, LocalPlayer.Chip);
		Assert.True(Panel<PanelPopupGetItem>("PanelPopupGetItem").IsIn);
		Assert.Contains("x3,000", UIScreen.Print());

		// Played again after the reward is received, the popup offers the shop instead. btnShop
		// closes it, switches the menu to Shop and opens PanelShopBack on chips; closing the shop
		// returns the menu to Home.
		UIPopupPanelManager.PlayPopup(popup);
		Assert.True(Shown(popup, "btnShop"));
		Click(popup, "btnShop");
		Assert.False(popup.IsIn);
		Assert.Equal(UIObjectMenu.ActType.Shop, UIObjectMenu.GetMenuType());
		PanelPopupShop shop = Panel<PanelPopupShop>("PanelShopBack");
		Assert.True(shop.IsIn);
		Assert.Equal("Chips", Label(shop, "labelTitle"));
		Click(shop, "btnClose");
		Assert.Equal(UIObjectMenu.ActType.Home, UIObjectMenu.GetMenuType());
	}

	[Fact]
	public void ExchangeOffersTheSmallestCoveringPackAndReportsThePlayableMatch()
	{
		Server(l => l.Data.Chip = 8000);
		Regist();
		PanelPopupExchange popup = Panel<PanelPopupExchange>("PanelPopupExchange");
		// key_value 99 has no match, so the call returns false. On that path a null callback is
		// accepted.
		Assert.False(popup.IsExistItemToBuy(new FriendVsManager.NotiData { key_value = 99 }, null));

		// Fee 11,000 with 8,000 chips: the 5,000 pack (45 cash) is the smallest that covers it.
		FriendVsManager.NotiData result = null;
		bool playable = false;
		FriendVsManager.NotiData data = new FriendVsManager.NotiData { key_value = 3 };
		Assert.True(popup.IsExistItemToBuy(data, (d, ok) => { result = d; playable = ok; }));
		UIPopupPanelManager.PlayPopup(popup);
		Assert.Equal("11,000", Label(popup, "labelEntryfee"));
		Assert.Equal("8,000", Label(popup, "labelMyChips"));
		Assert.Equal("5,000", Label(popup, "labelAmount"));
		Assert.Equal("45", Label(popup, "labelPrice"));

		Click(popup, "btnBuy");
		Assert.True(Host.RunUntil(() => result == data && !popup.IsIn));
		Assert.True(playable);
		// The pack brings chips to 8,000 + 5,000 = 13,000, which covers the 11,000 fee, so
		// playable is true. Cash falls by 45 to 55 from the starting 100.
		Assert.Equal(13000, LocalPlayer.Chip);
		Assert.Equal(55, LocalPlayer.Cash);
	}

	/// <summary>
	/// Sets a single Challenge ranking period that ends at the server time plus left, given in
	/// ticks.
	/// </summary>
	private void ChallengeSeason(TimeSpan left)
	{
		long end = (Singleton<GlobalData>.Instance.GetServerTime() + left).Ticks;
		Singleton<RankingManager>.Instance.SetRankProperty(new List<RankProperty> { new RankProperty { rankType = Enum_RankingType.Challenge, periodNumber = 1, endDateTicks = end } });
	}

	[Fact]
	public void ChallengeResetIsBoughtThenItsCallbackRunsOnTheCompleteButton()
	{
		Regist();
		ChallengeSeason(TimeSpan.FromHours(3));
		// Achievements {50, 0} leave the second stage uncleared, and the popup shows that as No
		// record.
		Singleton<UserManager>.Instance.LocalUser.SingleHistories.Add(new SingleHistory { Type = Enum_SinglePlayType.Challenge, Achievements = new List<long> { 50, 0 } });
		bool called = false;
		PanelPopupReset popup = Panel<PanelPopupReset>("PanelPopupReset");
		popup.SetData(() => called = true);
		UIPopupPanelManager.PlayPopup(popup);
		Assert.True(Shown(popup, "objReset"));
		// The reset costs 30 cash, so paying takes cash from 100 to 70.
		Assert.Equal("30", Label(popup, "labelOk"));
		Assert.Equal("No record", Label(popup, "labelMyRecord"));
		Host.Step();
		// After a Host.Step, the timer for a three-hour season reads 2:59 and some seconds.
		Assert.StartsWith("2:59:", Label(popup, "labelRankingResetTime"));

		Click(popup, "btnOk");
		// On completion, btnClose is hidden. The SetData callback runs only from btnCompleteOk,
		// which also closes the popup.
		Assert.True(Host.RunUntil(() => Shown(popup, "objResetComplete")));
		Assert.False(Shown(popup, "btnClose"));
		Assert.Equal(70, LocalPlayer.Cash);
		Assert.False(called);
		Click(popup, "btnCompleteOk");
		Assert.True(called);
		Assert.False(popup.IsIn);
	}

	[Fact]
	public void ChallengeResetIsRefusedNearTheSeasonEndAndWithoutARecord()
	{
		Regist();
		ChallengeSeason(TimeSpan.FromMinutes(30));
		PanelPopupReset popup = Open<PanelPopupReset>("PanelPopupReset");
		// With 30 minutes left, the popup shows the limit object instead of the reset.
		Assert.True(Shown(popup, "objResetLimit"));
		Assert.False(Shown(popup, "objReset"));
		popup.Out();

		ChallengeSeason(TimeSpan.FromHours(3));
		UIPopupPanelManager.PlayPopup(popup);
		Assert.True(Shown(popup, "objReset"));
		Click(popup, "btnOk");
		Assert.Contains("There is no challenge record to reset.", UIScreen.Print());
		Host.RunUntil(() => false, 30);
		// The refusal text shows, and after 30 frames cash is still 100, so nothing was charged.
		Assert.Equal(100, LocalPlayer.Cash);

		// All cleared with no own record for the period: a zero record.
		popup.Out();
		// Both 50 and 60 are non-zero, which is what makes this history count as all cleared,
		// unlike {50, 0}.
		Singleton<UserManager>.Instance.LocalUser.SingleHistories.Add(new SingleHistory { Type = Enum_SinglePlayType.Challenge, Achievements = new List<long> { 50, 60 } });
		UIPopupPanelManager.PlayPopup(popup);
		Assert.Equal("00:00.00", Label(popup, "labelMyRecord"));
	}

	[Fact]
	public void ProfileBarShowsCurrenciesTimersAndOpensTheShop()
	{
		Player player = LocalPlayer;
		player.Chip = 12345;
		player.Cash = 67;
		player.Stamina = 3;
		player.Level = 2;
		player.Exp = 200;
		// The bar is instantiated from the ItemBarMain resource, and the labels and roots the test
		// reads are looked up under that instance.
		UIObjectProfile bar = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/ItemBarMain"))).GetComponent<UIObjectProfile>();
		bar.SetData(Singleton<UserManager>.Instance.LocalUser);
		Assert.Equal("12,345", Label(bar, "labelChip"));
		Assert.Equal("67", Label(bar, "labelCash"));
		// Stamina 3 shows as 3/5 with the recovery timer. Exp 200 at level 2 shows as 50%. Stamina
		// 7, set next, shows as just 7 and hides the timer.
		Assert.Equal("3/5", Label(bar, "labelTicket"));
		Assert.True(Shown(bar, "objTicketRecoverTime"));
		Assert.Equal("5", Label(bar, "labelHeart"));
		Assert.Equal("50%", Label(bar, "labelExp"));
		player.Stamina = 7;
		bar.SetData(Singleton<UserManager>.Instance.LocalUser);
		Assert.Equal("7", Label(bar, "labelTicket"));
		Assert.False(Shown(bar, "objTicketRecoverTime"));

		// TicketSet shows the ticket root instead of the stamina root and the short profile
		// instead of the full one. SetNetMode(false) then blanks chips to - and shows the offline
		// object.
		bar.SetVisualSet(UIObjectProfile.VisualSet.TicketSet);
		Assert.True(Shown(bar, "objTicketRoot"));
		Assert.False(Shown(bar, "objStaminaRoot"));
		Assert.True(Shown(bar, "objProfileShortRoot0"));
		Assert.False(Shown(bar, "objProfileRoot0"));
		bar.SetNetMode(false);
		Assert.Equal("-", Label(bar, "labelChip"));
		Assert.True(Shown(bar, "objProfileShortRoot1"));
		Assert.True(Shown(bar, "objOffline"));
		bar.SetStaminaTimer(true, new TimeSpan(1, 5, 0));
		// A TimeSpan of 1 hour 5 minutes prints as 1:05:00.
		Assert.Equal("1:05:00", Label(bar, "labelTicketRecoverTime"));

		Click(bar, "btnChip");
		PanelPopupShop shop = Panel<PanelPopupShop>("PanelShopBack");
		Assert.True(shop.IsIn);
		Assert.Equal("Chips", Label(shop, "labelTitle"));
		// btnChip opens the shop on chips. The first item shows 1,000 and the fourth item is
		// hidden.
		Assert.Equal("1,000", Label(shop.GetComponentsInChildren<UIObjectShopItem>(true)[0], "labelAmount"));
		Assert.False(shop.GetComponentsInChildren<UIObjectShopItem>(true)[3].gameObject.activeSelf);
		shop.Out();

		// Blocked, taps do nothing until the next SetData.
		bar.SetBlock(true);
		Click(bar, "btnCash");
		Assert.False(shop.IsIn);
		bar.SetData(Singleton<UserManager>.Instance.LocalUser);
		Click(bar, "btnCash");
		Assert.True(shop.IsIn);
		Assert.Equal("Cash", Label(shop, "labelTitle"));
		Assert.Equal("$0.99", Label(shop, "labelPrice"));
	}

	[Fact]
	public void OfflineProfileAndProfileDataAndTimeRecordShowTheirRecords()
	{
		UserData user = Singleton<UserManager>.Instance.LocalUser;
		user.playerData.Stamina = 2;
		user.playerData.Level = 1;
		user.playerData.Exp = 50;
		user.playerData.SessionID = 77;
		UIObjectProfileOffline offline = new GameObject("offline").AddComponent<UIObjectProfileOffline>();
		offline.SetData(user);
		Assert.Equal("2/5", Label(offline, "labelStamina"));
		offline.SetStaminaTimer(true, new TimeSpan(1, 20, 0));
		// The recovery time shows only its largest unit: 1 hour 20 minutes shows as 1H, and 45
		// seconds as 45S.
		Assert.Equal("1H", Label(offline, "labelStaminaRecoverTime"));
		offline.SetStaminaTimer(true, new TimeSpan(0, 0, 45));
		Assert.Equal("45S", Label(offline, "labelStaminaRecoverTime"));

		user.Histories.Add(new PlayHistory { Type = Enum_PlayHistoryType.ScoreCount, FirstCount = 3, SecondCount = 2 });
		user.SingleHistories.Add(new SingleHistory { Type = Enum_SinglePlayType.Challenge, Achievements = new List<long> { 30, 40, 0 } });
		RankingManager ranks = Singleton<RankingManager>.Instance;
		ranks.SetRankProperty(new List<RankProperty> { new RankProperty { rankType = Enum_RankingType.WinningChipsMyLeague, periodNumber = 4 }, new RankProperty { rankType = Enum_RankingType.Challenge, periodNumber = 2 } });
		ranks.SetMyItem(new RankUserItem { rankType = Enum_RankingType.WinningChipsMyLeague, periodNumber = 4, SessionID = 77, Chip = 4200, SubLeagueID = 2 });
		ranks.SetRankData(Enum_RankingType.WinningChipsMyLeague, new List<RankUserItem> { new RankUserItem { SessionID = 5 }, new RankUserItem { SessionID = 77 } });
		UIObjectProfileData data = new GameObject("data").AddComponent<UIObjectProfileData>();
		data.SetData(user);
		// The expected text puts SecondCount over FirstCount. 2/3 is 66.67%, shown as 66%, so the
		// percent is truncated. Rush has no history and shows 0/0 (0%).
		Assert.Equal("2/3 (66%)", Label(data, "labelRecordClassic"));
		Assert.Equal("0/0 (0%)", Label(data, "labelRecordRush"));
		Assert.Equal("50%", Label(data, "labelExp"));
		// Rank #2 is expected because SessionID 77 is second in the rank list. 4,200 comes from
		// SetMyItem, and SubLeagueID 2 is expected to show league_silver.
		Assert.Equal("#2", Label(data, "labelLeagueRank"));
		Assert.Equal("4,200", Label(data, "labelWeeklyWinningChips"));
		Assert.Equal("league_silver", Child(data, "sprLeagueRankIcon").GetComponent<UISprite>().spriteName);
		// Two of the three achievements are non-zero, giving 2/3. There is no Challenge rank data
		// yet, so the rank shows -.
		Assert.Equal("2/3", Label(data, "labelWeeklyChallenge"));
		Assert.Equal("-", Label(data, "labelChallengeRank"));
		// Single-play records but none of the challenge: no stage yet.
		user.SingleHistories[0].Type = Enum_SinglePlayType.Saga;
		data.SetData(user);
		Assert.Equal("0/0", Label(data, "labelWeeklyChallenge"));
		user.SingleHistories[0].Type = Enum_SinglePlayType.Challenge;

		// A photo still on its way when a player with none is shown stays out of his profile.
		string photo = m_server.HttpUrl + "serverlist";	// any answer of the server stand-in does for a photo
		UITexture tex = Child(data, "texPhoto").GetComponent<UITexture>();
		// The bot's photo load starts first, then a player with no photo is shown. After the same
		// URL finishes loading, the texture must still be the one set for the second player.
		data.SetPlayerData(photo, "Bot", "", true);
		data.SetPlayerData("", "Guest", "", false);
		Texture shown = tex.mainTexture;
		bool loaded = false;
		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(photo, d => loaded = true);
		Assert.True(Host.RunUntil(() => loaded));
		Assert.Same(shown, tex.mainTexture);

		// Challenge still running: the live time runs from the start of the record.
		ranks.SetMyItem(new RankUserItem { rankType = Enum_RankingType.Challenge, periodNumber = 2, SessionID = 77, StartTimeTicks = Singleton<GlobalData>.Instance.GetServerTime().AddSeconds(-90).Ticks, Record = TimeSpan.FromSeconds(65).Ticks });
		// The record started 90 seconds ago and holds 65 seconds. After a step, the timer is
		// checked by prefix only, since its seconds keep running.
		UIObjectTimeRecord record = new GameObject("record").AddComponent<UIObjectTimeRecord>();
		record.SetData();
		Host.Step();
		Assert.True(Shown(record, "objRecording"));
		Assert.StartsWith("[FE9D72]Time Left[-] 01:3", Label(record, "labelTimer"));

		// All cleared but out of the ranking list: the own clear time shows.
		user.SingleHistories[0].Achievements[2] = 50;
		record.SetData();
		Assert.True(Shown(record, "objRecordClearNoneRank"));
		Assert.False(Shown(record, "objRecording"));
		// Filling the third achievement makes all three cleared. With no rank entry, the widget
		// shows Record, 65 seconds, as 01:05.00.
		Assert.Equal("My Record 01:05.00", Label(record, "labelNonRanking"));
		ranks.SetRankData(Enum_RankingType.Challenge, new List<RankUserItem> { new RankUserItem { SessionID = 77 } });
		record.SetData();
		Assert.True(Shown(record, "objRecordClear"));
		// With SessionID 77 first in the list, the widget shows rank # 1.
		Assert.Equal("[FE9D72]My Rank[-] # 1", Label(record, "labelRanking"));
		// Out of the list again with no own record for the period, as after a reset: a zero record.
		ranks.SetMyItemChallengeReset();
		ranks.SetRankData(Enum_RankingType.Challenge, new List<RankUserItem>());
		record.SetData();
		Assert.Equal("My Record 00:00.00", Label(record, "labelNonRanking"));
		record.Clear();
	}
}
