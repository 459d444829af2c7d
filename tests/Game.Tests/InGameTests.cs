using System;
using System.IO;
using NetworkCommon;
using TableHeader;
using UnityEngine;
using Xunit;

// The match and its HUD, aiming, items, arrows, AI emoticons and the crash log (jobs 25 to 30, 32).
public class InGameTests : TestWorld
{
	public InGameTests()
	{
		LoadTables();
		MakeRoot();
		Singleton<PopupUI>.Instance.Clear();
		Singleton<UserManager>.Instance.LocalUser = new UserData();
		Singleton<UserManager>.Instance.RivalUser = new UserData();
		Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.Online;
		Singleton<GlobalData>.Instance.show_intro_camera = false;
	}

	public override void Dispose()
	{
		if (InGameUI.Instance_noneCreate != null)
			InGameUI.Instance_noneCreate.Clear();
		base.Dispose();
	}

	// Logs in to the server stand-in and opens a match HUD.
	private void LogIn()
	{
		Connect();
		Regist();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		LoadHud(CommonDefines.PlayRules.MatchPoints);
	}

	private static InGameManager StartFreeBattle()
	{
		Singleton<MatchNetworkFrame>.Instance.RequestStartFreeBattle(1);
		InGameManager game = InGameManager.Instance_noneCreate;
		Assert.True(Host.RunUntil(() => game.TurnIndex == 0 && game.MatchInfo != null));
		Host.Step();
		return game;
	}

	private static InGameUI LoadHud(CommonDefines.PlayRules rule, CommonDefines.TutorialType tuto = CommonDefines.TutorialType.None)
	{
		if (FieldManager.Instance_noneCreate == null)
			new GameObject("FieldManager").AddComponent<FieldManager>();
		InGameUI ui = InGameUI.Instance;
		ui.Load(new IngameData { rule_type = rule, tuto_type = tuto, max_round = 3, fire_per_turn = 1 }, 10f, false);
		ui.Play();
		Host.Step();
		return ui;
	}

	// Shown or hidden, anywhere under the UI root.
	private static T Find<T>(string name) where T : Component
	{
		foreach (T c in UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentsInChildren<T>(true))
		{
			if (c.name == name)
				return c;
		}
		return null;
	}

	[Fact]
	public void FreeBattleNoticesReachManagerAndHud()
	{
		LogIn();
		InGameManager game = StartFreeBattle();

		Assert.Equal(1, game.MatchInfo.pvpTableID);
		Assert.Equal("AI", Singleton<UserManager>.Instance.RivalUser.playerData.NickName);
		Assert.True(game.IsTurnPlayer(LocalPlayer.SessionID));
		// Set 1 on the banner, and the turn timer counting down from 10.
		string screen = UIScreen.Print();
		Assert.Contains("Panel InGamePvPSet", screen);
		Assert.Contains("\"1\"", screen);
		Assert.Contains("\"9\"", screen);

		m_server.SendHit(9);
		Assert.True(Host.RunUntil(() => game.TurnIndex == 1 && game.m_listFireEvent.Count == 0));
		Assert.False(game.IsTurnPlayer(LocalPlayer.SessionID));
		Assert.Equal("IngameNum9", Find<UISprite>("sprScoreEff").spriteName);
	}

	[Fact]
	public void FriendBattleStartsOnlyWithFriendWhoPlays()
	{
		LogIn();
		InGameManager game = InGameManager.Instance_noneCreate;
		Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle("nobody", 2);
		Host.RunUntil(() => false, 30);
		Assert.Empty(Singleton<FriendVsManager>.Instance.m_listNoti);

		lock (m_server.Lock)
			m_server.SocialPlayers["fb7"] = new SocialFriendInfo { strFBUserID = "fb7", i64UserID = 7, strNickName = "Robin", i32Level = 4 };
		Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle("fb7", 2);
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.m_listNoti.Count > 0));
		FriendVsManager.NotiData noti = Singleton<FriendVsManager>.Instance.m_listNoti[0];
		Assert.Equal(FriendVsManager.NotiType.FinalReply, noti.type);

		Singleton<MatchNetworkFrame>.Instance.RequestFinalReplyFriendBattle(noti.i64UserID, noti.strFBUserID, noti.key_value);
		Assert.True(Host.RunUntil(() => game.TurnIndex == 0));
		Assert.Equal(2, Singleton<GlobalData>.Instance.selected_pvp_id);
		Assert.Equal(2000, Singleton<GlobalData>.Instance.entry_fee);
		Assert.Equal("Robin", Singleton<UserManager>.Instance.RivalUser.playerData.NickName);
	}

	// Builds the aim rig under a pivot: pivot / parent / AimController.
	private static AimController MakeAim()
	{
		new GameObject("ShooterManager").AddComponent<ShooterManager>();
		GameObject pivot = new GameObject("pivot");
		GameObject parent = new GameObject("parent");
		parent.transform.SetParent(pivot.transform, false);
		GameObject obj = new GameObject("aim");
		obj.transform.SetParent(parent.transform, false);
		AimController aim = obj.AddComponent<AimController>();
		aim.m_aimTrans = new GameObject("aimNode").transform;
		aim.m_aimTrans.SetParent(obj.transform, false);
		Host.Step();
		aim.Init(-5, 5, -5, 5);
		return aim;
	}

	private static void Drag(Vector2 delta, int frames)
	{
		Input.SetTouches(new Touch { position = new Vector2(300, 300), phase = TouchPhase.Began });
		Host.Step();
		for (int i = 0; i < frames; ++i)
		{
			Input.SetTouches(new Touch { position = new Vector2(300, 300) + delta * (i + 1), deltaPosition = delta, phase = TouchPhase.Moved });
			Host.Step();
		}
	}

	[Fact]
	public void DragAimsOnlyOnOwnShotAndFollowsSensitivity()
	{
		LocalPlayer.SessionID = 5;
		InGameManager game = new GameObject("InGameManager").AddComponent<InGameManager>();
		game.SetMatchInfo(new Pack_MatchInfo { sessionIDs = { 6, 5 } });
		AimController aim = MakeAim();
		InputManager input = new GameObject("input").AddComponent<InputManager>();
		game.SetAim(aim, input);
		AimController.SetSensitivity();
		// Screen 320 dpi between the table's 100 and 400.
		Assert.Equal(73, AimController.GetSensitivity());

		// The rival's shot: drags go nowhere.
		game.SetStartTeamIndex(0);
		Drag(new Vector2(20, 0), 5);
		Assert.Equal(0f, aim.m_aimTrans.localEulerAngles.y);
		Input.SetTouches();
		Host.Step();

		// Own shot: while pulling only sideways drags turn the aim, then both once aiming.
		game.SetStartTeamIndex(1);
		Host.Step();
		Drag(new Vector2(0, 20), 5);
		Assert.Equal(0f, aim.m_aimTrans.localEulerAngles.x);
		Drag(new Vector2(10, 0), 3);
		float fast = aim.m_aimTrans.localEulerAngles.y;
		Assert.True(fast > 0f);
		Input.SetTouches();
		Host.Step();
		Assert.False(DragProcessor.DragStartPos != Vector3.zero);

		// Lowest sensitivity: the same drag turns the aim less.
		aim.ApplySensitivity(0f);
		Assert.Equal(0, AimController.GetSensitivity());
		aim.AimCancel();
		Drag(new Vector2(10, 0), 3);
		Assert.InRange(aim.m_aimTrans.localEulerAngles.y, 0.001f, fast * 0.9f);
		Input.SetTouches();
		Host.Step();
	}

	[Fact]
	public void SensitivityMarkerInTableKeepsDefaultDpi()
	{
		Singleton<TableManager>.Instance.LoadTable(TableManager.TableType.CommonConfig, "[{\"Key\":\"Sensitivity_Y\",\"Value1\":\"1\"},{\"Key\":\"Sensitivity_Z\",\"Value1\":\"100\"}]");
		AimController.SetSensitivity();
		Assert.Equal(100f, Singleton<LocalData>.Instance.LoadFloat(LocalData.DataType.AimControl_DPI, 0f));
	}

	[Fact]
	public void HudPanelFollowsRuleAndTutorial()
	{
		LoadHud(CommonDefines.PlayRules.Bingo);
		Assert.Contains("Panel InGamePvPBingo", UIScreen.Print());
		InGameUI.Instance.Clear();
		Host.Step();
		Assert.DoesNotContain("Panel InGamePvPBingo", UIScreen.Print());

		LoadHud(CommonDefines.PlayRules.Stage, CommonDefines.TutorialType.MultiTouch);
		string screen = UIScreen.Print();
		Assert.Contains("Panel IngameTutorialNew", screen);
		Assert.DoesNotContain("Panel InGameStage", screen);
	}

	[Fact]
	public void HudShowsWindOnlyWhileAimingAndWarnsOnTime()
	{
		new GameObject("InGameManager").AddComponent<InGameManager>();
		InGameUI ui = LoadHud(CommonDefines.PlayRules.MatchPoints);
		UIObjectWindIndicator wind = Find<Transform>("windIndicator").GetComponent<UIObjectWindIndicator>();
		EventManager.ExecuteEvent_ChangeWind(new Vector3(2.37f, 0, 0));
		Assert.False(wind.gameObject.activeSelf);

		ui.ReadyToShot();
		EventManager.ExecuteEvent_ChangeWind(new Vector3(2.37f, 0, 0));
		Assert.Contains("\"2.3\"", UIScreen.Print());
		// No wind without a wind-stop item hides the indicator.
		EventManager.ExecuteEvent_ChangeWind(Vector3.zero);
		Assert.False(wind.gameObject.activeSelf);

		CommonDefines.TimeoutWarningLevel level = CommonDefines.TimeoutWarningLevel.None;
		Action<CommonDefines.TimeoutWarningLevel> handler = l => level = l;
		EventManager.SetTimeoutWarning(handler, true);
		ui.UpdateTimer(4f, 0.4f, false);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.None, level);
		ui.UpdateTimer(4f, 0.4f, true);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.Warning, level);
		ui.UpdateTimer(1f, 0.1f, true);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.Danger, level);
		EventManager.SetTimeoutWarning(handler, false);
		ui.Clear();
	}

	[Fact]
	public void TargetRecordIndicatorPlacesHitsAndColoursCount()
	{
		GameObject obj = new GameObject("indicator");
		obj.SetActive(false);
		UIObjectTargetRecordIndicator indicator = obj.AddComponent<UIObjectTargetRecordIndicator>();
		obj.transform.Find("objHitRecord").gameObject.AddComponent<UISprite>();
		obj.SetActive(true);
		UILabel label = obj.transform.Find("labelCurrArrow").GetComponent<UILabel>();
		for (int i = 0; i < 4; ++i)
			indicator.AddHit(i == 0, 0.5f, -1f);
		UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
		Assert.Contains(sprites, s => s.spriteName == "PointDotMe" && s.transform.localPosition.x == 33f && s.transform.localPosition.y == -66f);
		Assert.Equal(3, Array.FindAll(sprites, s => s.spriteName == "PointDotEnemy").Length);

		indicator.UpdateData(2, 3, null, null);
		Assert.Equal("2/3", label.text);
		Assert.Equal((Color)new Color32(227, 98, 42, 255), label.color);
		indicator.UpdateData(1, 0, null, null);
		Assert.Equal(string.Empty, label.text);
		indicator.Clear();
		Assert.Empty(obj.GetComponentsInChildren<UISprite>());
	}

	private GameItem Give(int tableID, int count)
	{
		GameItem item = new GameItem { TableID = tableID, DurablePoint = count };
		Singleton<UserManager>.Instance.LocalUser.Items.Add(item);
		Server(l => l.Items.Add(new GameItem { TableID = tableID, DurablePoint = count }));
		return item;
	}

	[Fact]
	public void ItemsUsedOnOwnShotReservedOtherwiseAndCancelled()
	{
		LogIn();
		Singleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.Type.IngameConsumableItem1);
		Singleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.Type.IngameConsumableItem2);
		GameItem wind = Give(501, 2);
		GameItem time = Give(502, 1);
		InGameManager game = StartFreeBattle();
		Assert.Contains("[btnItem1]", UIScreen.Print());
		Assert.Equal("2", Find<UILabel>("labelItem1Amount").text);

		// Own shot: used at once, and the button goes for this turn.
		Assert.True(UIScreen.Click("btnItem1"));
		Assert.True(Host.RunUntil(() => wind.DurablePoint == 1));
		Host.Step();
		Assert.DoesNotContain("[btnItem1]", UIScreen.Print());

		// Asked on the rival's shot: reserved, then cancelled.
		m_server.SendHit(5);
		Assert.True(Host.RunUntil(() => game.TurnIndex == 1));
		Singleton<MatchNetworkFrame>.Instance.RequestUseItem(502);
		Assert.True(Host.RunUntil(() => LocalPlayer.GetConsumeItemState(502) == Enum_ConsumeItemState.Reserve));
		Host.Step();
		Assert.True(Find<Transform>("objUseItem2").gameObject.activeSelf);
		Singleton<MatchNetworkFrame>.Instance.RequestUseItemCancel(502);
		Assert.True(Host.RunUntil(() => LocalPlayer.GetConsumeItemState(502) == Enum_ConsumeItemState.None));
		Host.Step();
		Assert.False(Find<Transform>("objUseItem2").gameObject.activeSelf);
		Assert.Equal(1, time.DurablePoint);
	}

	[Fact]
	public void ItemBuyNeedsCashElseOpensCashShop()
	{
		LogIn();
		StartFreeBattle();

		// None held: the button opens the buy popup; buying brings the item.
		Assert.True(UIScreen.Click("btnItem1"));
		Assert.True(Find<Transform>("objPopupItem1").gameObject.activeSelf);
		Assert.Equal("X1", Find<UILabel>("labelPopup1Amount").text);
		Assert.Equal("X5", Find<UILabel>("labelPopup1Amount5").text);
		Assert.True(UIScreen.Click("btnPopup1Buy"));
		Assert.True(Host.RunUntil(() => Singleton<UserManager>.Instance.LocalUser.Items.Exists(r => r.TableID == 501)));

		LocalPlayer.Cash = 0;
		Assert.True(UIScreen.Click("btnPopup2Buy5"));
		Assert.True(Panel<PanelPopupShopCashIngame>("PanelShopCashIngame").IsIn);
	}

	[Fact]
	public void ArrowPoolReusesArrowsAndNeverHandsOneOutTwice()
	{
		ArrowManager manager = new GameObject("ArrowManager").AddComponent<ArrowManager>();
		manager.transform.Find("prefabArrow").gameObject.AddComponent<ArrowObject>();
		manager.InitPool(2);
		manager.InitPool(5);
		Assert.Null(manager.GetArrow(999, false));

		ArrowObject loaded = null;
		ArrowObject a = manager.GetArrow(201, false, false, r => loaded = r);
		ArrowObject b = manager.GetArrow(202, true);
		Assert.Same(a, loaded);
		Assert.Equal("Arrow_1", a.name);
		Assert.Equal("Arrow_2_B", b.name);
		Assert.Same(a, manager.Get(a.RigidBody));

		manager.Free(a);
		manager.Free(a);
		Assert.False(a.gameObject.activeSelf);
		ArrowObject c = manager.GetArrow(201, false);
		ArrowObject d = manager.GetArrow(201, false);
		Assert.NotSame(c, d);
		Assert.Equal(3, manager.GetComponentsInChildren<ArrowObject>(true).Length - 1);

		ArrowObject shown = manager.GetDisplayArrow(201, false, null);
		Assert.Null(manager.Get(shown.RigidBody));
		manager.ClearArrows();
		Assert.Null(manager.Get(c.RigidBody));
	}

	[Fact]
	public void AiEmoticonsFollowTypeRatesAndBlocks()
	{
		UnityEngine.Random.InitState(7);
		AIManager ai = MonoSingleton<AIManager>.Instance;
		int shown = 0;
		for (int i = 0; i < 200; ++i)
		{
			int e = ai.GetEmoticon(AIManager.AI_EMOTICON_TYPE.LOW_WIND_PLAYER);
			Assert.Contains(e, new[] { -1, 1, 3, 4 });
			if (e >= 0)
				++shown;
		}
		// Rate 30 in the table.
		Assert.InRange(shown, 30, 100);
		Assert.Equal(-1, ai.GetEmoticon(AIManager.AI_EMOTICON_TYPE.NONE));
		Singleton<UserManager>.Instance.IsBlockedEmoticon = true;
		Assert.Equal(-1, ai.GetEmoticon(AIManager.AI_EMOTICON_TYPE.SET_END_DRAW));
		Singleton<UserManager>.Instance.IsBlockedEmoticon = false;
		ai.SetEmoticon(false);
		Assert.Equal(-1, ai.GetEmoticon(AIManager.AI_EMOTICON_TYPE.SET_END_DRAW));
		ai.SetEmoticon(true);

		InGameUI ui = LoadHud(CommonDefines.PlayRules.MatchPoints);
		ui.PlayAIEmoticon((int)Enum_Emoticon.Wow);
		UISprite rival = Find<UISprite>("sprEmoticonRival");
		Assert.True(rival.gameObject.activeSelf);
		Assert.Equal("Emoticon_Wow", rival.spriteName);
	}

	[Fact]
	public void CrashLogWritesEachReportOnce()
	{
		CrashReport.RemoveAll();
		CrashReport.Add("null reference", new DateTime(2020, 1, 2, 3, 4, 5));
		CrashReport.Add("out of memory", new DateTime(2020, 1, 2, 3, 4, 6));
		MonoSingleton<Crashes>.Instance.Log();
		MonoSingleton<Crashes>.Instance.Log();

		string[] lines = File.ReadAllLines(Singleton<FileLog>.Instance.FilePath);
		Assert.Equal(2, lines.Length);
		Assert.Contains("IOS Crash Time:", lines[0]);
		Assert.Contains("null reference", lines[0]);
		Assert.Contains("out of memory", lines[1]);
		Assert.Empty(CrashReport.reports);
	}
}
