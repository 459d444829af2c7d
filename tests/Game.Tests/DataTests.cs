/*
 * Checks the game's data layer against the tables LoadTables brings in and the local server
 * StartServer starts: typed lookups, a table download reported through callbacks, the server
 * clock, message round trips, and the time rules behind rewards and exposure. Each wait wraps
 * Host.RunUntil in Assert.True before the nullable result is read, so a wait that gives up fails
 * the test. Exposure checks build their times from the current clock, so they hold on any day.
 */
using System;
using System.Collections.Generic;
using Nettention.Proud;
using NetworkCommon;
using TableHeader;
using UnityEngine;
using Xunit;

public class DataTests : TestWorld
{
	[Fact]
	public void TablesAnswerByKeyConfigValuesStoreItemsAndStageFees()
	{
		LoadTables();
		Assert.Equal(550, TableManager.GetData<TableHeader_Store_New4>(TableManager.TableType.Store_New4, 22).Amount);
		Assert.Equal("5", TableManager.GetData<TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "Stamina_Max").Value1);
		Assert.Equal("00:10:00", Singleton<TableManager>.Instance.GetConfigValue<string>("Stamina_Cycle_Time"));
		Assert.Null(TableManager.GetData<TableHeader_Reward>(TableManager.TableType.Reward, 999));
		// The same config store answers as string, int and bool: "Stamina_Max" read as an int
		// gives 5, matching its Value1 of "5" above.
		Assert.Equal(5, Singleton<TableManager>.Instance.GetConfigValue<int>("Stamina_Max"));
		Assert.True(Singleton<TableManager>.Instance.GetConfigValue<bool>("ConsentTargetedVideoAdOfferWallAfterNo"));
		Assert.Equal(21, Singleton<TableManager>.Instance.GetInAppItemID("cash_100"));
		Assert.True(StaticUtil.IsIAP(22));
		Assert.Equal(3, Singleton<TableManager>.Instance.GetStoreItems(Enum_ItemType.Chip).Count);
		Assert.Equal(1100, TableManager.GetTotalFee(TableManager.GetData<TableHeader_BingoStageData>(TableManager.TableType.BingoStageData, 3001)));
		Assert.True(TableManager.IsRandomStage(4001) && !TableManager.IsRandomStage(3001));
		Assert.Equal(3800, TableManager.GetRewardChip(TableManager.GetData<TableHeader_RandomStageData>(TableManager.TableType.RandomStageData, 4001)));
		Assert.Equal(2200, TableManager.GetTotalFee(TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, 2)));
	}

	[Fact]
	public void DownloadsTablesFromTheServerWithProgressUntilFinished()
	{
		StartServer();
		List<VersionManager.VersionType> states = new List<VersionManager.VersionType>();
		float lastRate = 0f;
		bool? result = null;
		// The callback logs every state but keeps only the last rate, so the checks below can
		// require DOWNLOADING somewhere, FINISHED last and a final rate of 1.
		Singleton<VersionManager>.Instance.SetCallback((type, rate) => { states.Add(type); lastRate = rate; });
		Singleton<VersionManager>.Instance.LoadResourceData(m_server.TablesUrl, string.Empty, ok => result = ok);
		Assert.True(Host.RunUntil(() => result.HasValue));
		Assert.True(result.Value);
		Assert.Equal(VersionManager.VersionType.FINISHED, states[states.Count - 1]);
		Assert.Contains(VersionManager.VersionType.DOWNLOADING, states);
		Assert.Equal(1f, lastRate);
		Assert.Equal(5, Singleton<TableManager>.Instance.GetConfigValue<int>("ChallengeSaga_Stamina_Max"));
	}

	[Fact]
	public void DownloadFromABadAddressFails()
	{
		VersionManager.VersionType last = VersionManager.VersionType.NONE;
		bool? result = null;
		Singleton<VersionManager>.Instance.SetCallback((type, rate) => last = type);
		// Nothing is expected to listen on port 1 of the loopback address, so the request fails
		// and the last state reported is FAILED.
		Singleton<VersionManager>.Instance.LoadResourceData("http://127.0.0.1:1/Tables/", string.Empty, ok => result = ok);
		Assert.True(Host.RunUntil(() => result.HasValue));
		Assert.False(result.Value);
		Assert.Equal(VersionManager.VersionType.FAILED, last);
	}

	[Fact]
	public void ServerClockKeepsTheOffset()
	{
		// A server time two hours past UTC makes GetServerTime run about 120 minutes ahead; the
		// range of 119 to 121 absorbs the time between the calls.
		Singleton<GlobalData>.Instance.SetTimeDiff(DateTime.UtcNow.AddHours(2));
		TimeSpan diff = Singleton<GlobalData>.Instance.GetServerTime() - DateTime.UtcNow;
		Assert.InRange(diff.TotalMinutes, 119, 121);
		Assert.Equal("1:02:03", Singleton<GlobalData>.Instance.GetEndinTime(new TimeSpan(1, 2, 3)));
	}

	[Fact]
	public void PlayerAndItemReadFromAMessageAndTheEquipListKeepsOneOfAKind()
	{
		LoadTables();
		Message msg = new Message();
		// The written player has ID 7 and SessionID 70, and the local user's ID afterwards is 70,
		// so SetMessage takes the session id as the user id.
		PackableUtil.Write(msg, new Player { ID = 7, SessionID = 70, NickName = "archer", EquipIdList = new List<int> { 101, 999 } });
		Player player = LocalPlayer;
		player.SetMessage(msg);
		Assert.Equal(70, Singleton<UserManager>.Instance.LocalUser.ID);
		Assert.Equal("archer", player.NickName);
		Message itemMsg = new Message();
		PackableUtil.Write(itemMsg, new GameItem { ID = 5, TableID = 101 });
		GameItem item = new GameItem();
		item.SetMessage(itemMsg);
		Assert.Equal(101, item.TableID);

		player.ValidateItems();
		Assert.Equal(new List<int> { 101 }, player.EquipIdList);
		player.ChangeEquipItem(Singleton<TableManager>.Instance.GetItemDetailData<TableHeader_ItemBase>(102));
		// Equipping 102 replaces 101, so an item list holding only table id 101 yields no equipped
		// game items.
		player.MakeEquipGameList(new List<GameItem> { item });
		Assert.Equal(new List<int> { 102 }, player.EquipIdList);
		Assert.Empty(player.EquipGameList);
	}

	[Fact]
	public void HotdealScheduleIsUpsertedByScheduleID()
	{
		UserManager users = Singleton<UserManager>.Instance;
		// Schedule 3 arrives first with 2020 and then again in the list with 2021. Reading back
		// 2021 shows that the later entry replaces the earlier one rather than adding a second.
		users.UpdateHotdealSchedule(new HotdealScedule { scheduleID = 3, createDateTime = new DateTime(2020, 1, 1) });
		users.UpdateHotdealSchedule(new List<HotdealScedule>
		{
			new HotdealScedule { scheduleID = 3, createDateTime = new DateTime(2021, 1, 1) },
			new HotdealScedule { scheduleID = 4 },
		});
		Assert.True(users.IsHotdealSchedule(4));
		Assert.False(users.IsHotdealSchedule(5));
		Assert.Equal(2021, users.GetHotdealSchedule(3).createDateTime.Year);
	}

	[Fact]
	public void PeriodRewardCooldownRunsFromTheLastReceipt()
	{
		LoadTables();
		PeriodRewardManager rewards = Singleton<PeriodRewardManager>.Instance;
		DateTime now = Singleton<GlobalData>.Instance.GetServerTime();
		// A receipt ten minutes ago leaves 19 to 20.1 minutes, so the Video cooldown counted from
		// it is about thirty minutes.
		rewards.UpdateRewardTick(new VideoAd { tableID = 2, updateDateTime = now.AddMinutes(-10) });
		rewards.UpdateRewardTick(new VideoAd { tableID = 5, updateDateTime = now.AddHours(-9) });
		Assert.InRange(rewards.GetCooldownTime(PeriodRewardManager.RewardType.Video).TotalMinutes, 19, 20.1);
		Assert.False(rewards.IsAvailable(PeriodRewardManager.RewardType.Video));
		// A negative remaining time means the free-spin cooldown from the receipt nine hours ago
		// has already run out.
		Assert.True(rewards.GetCooldownTime(PeriodRewardManager.RewardType.VideoAd_FreeSpin, 0) < TimeSpan.Zero);
		Assert.True(rewards.IsAvailable(PeriodRewardManager.RewardType.FreeChip));
	}

	[Fact]
	public void ExposureRulesOfPeriodDayTimeAndConditionClear()
	{
		ExposureRule rules = ExposureRule.Instance;
		DateTime now = DateTime.Now;
		Assert.True(rules.IsActivated("period_on", "Period=2000-01-01~2999-12-31", false));
		Assert.False(rules.IsActivated("period_off", "Period=2000-01-01~2000-01-02", false));
		Assert.True(rules.IsActivated("day_on", "Day=" + now.DayOfWeek, false));
		Assert.False(rules.IsActivated("day_off", "Day=" + now.AddDays(1).DayOfWeek, false));
		Assert.False(rules.IsActivated("time_off", "Time=" + now.AddHours(2).ToString("HH:00"), false));
		// A range whose times carry an earlier day's date, as one loaded before midnight, follows the hours.
		string yesterday = now.AddDays(-1).ToString("yyyy-MM-dd ");
		Assert.True(rules.IsActivated("time_loaded", "Time=" + yesterday + "00:00~" + yesterday + "23:59:59.999", false));
		// Every weekday or every hour listed: the remaining time ends.
		Assert.True(rules.IsActivated("day_all", "Day=Sunday,Monday,Tuesday,Wednesday,Thursday,Friday,Saturday", false));
		// The ranges leave room for the part of the current day or hour that has already passed.
		Assert.InRange(rules.GetRemainTime("day_all", false).TotalDays, 6, 7);
		string hours = "Time=0:00";
		for (int h = 1; h < 24; ++h)
			hours += "," + h + ":00";
		Assert.True(rules.IsActivated("hour_all", hours, false));
		Assert.InRange(rules.GetRemainTime("hour_all", false).TotalHours, 23, 24);
		// A wrap-around range on its Sunday ends at Tuesday's start; a side that names no weekday drops the rule.
		rules.LoadData("day_wrap", "Day=Saturday~Monday");
		// June 2, 2024 is a Sunday: from noon, 12 hours of Sunday plus all of Monday make 36
		// hours, which is 1.5 days.
		Assert.Equal(TimeSpan.FromDays(1.5), RemainAt("day_wrap", new DateTime(2024, 6, 2, 12, 0, 0)));
		Assert.True(rules.IsActivated("day_typo", "Day=Monday ~Friday", false));

		// Only schedule 7 exists, created now. The rule for hotdeal_7 is active within its one-day
		// window, while hotdeal_8, which has no schedule, is not.
		Singleton<UserManager>.Instance.UpdateHotdealSchedule(new HotdealScedule { scheduleID = 7, createDateTime = DateTime.UtcNow });
		Assert.True(rules.IsActivated("hotdeal_7", "ConditionClear=1.00:00:00", true));
		Assert.False(rules.IsActivated("hotdeal_8", "ConditionClear=1.00:00:00", true));
	}

	// The remaining time of the key's rule at the given time rather than the clock's.
	private static TimeSpan RemainAt(string key, DateTime time)
	{
		// m_dicRules is private, so it is read by reflection. Each key holds an array of rules and
		// only the first is asked; a key not loaded yet gives null here and fails on the next
		// line.
		System.Collections.IDictionary dic = (System.Collections.IDictionary)typeof(ExposureRule).GetField("m_dicRules", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ExposureRule.Instance);
		object rule = ((Array)dic[key]).GetValue(0);
		return (TimeSpan)rule.GetType().GetMethod("GetRemainTime").Invoke(rule, new object[] { time, key });
	}
}
