/*
 * Drives the match scene and its HUD through the test host and checks what the player sees and is
 * sent. Some tests log in to the test server (m_server) and play whole free or friend battles.
 * Others build the match scene by hand and feed it match notices through Receive, or load the HUD
 * alone with LoadHud. The rest try the aim controller, the arrow pool, the AI emoticons and the
 * crash log on their own. The constructor resets the shared singletons before each test. Dispose
 * clears the HUD before the base teardown.
 */
using System;
using System.IO;
using NetworkCommon;
using TableHeader;
using UnityEngine;
using Xunit;

// The match and its HUD, aiming, items, arrows, AI emoticons and the crash log.
public class InGameTests : TestWorld
{
	/// <summary>
	/// Reloads the tables and the scene root, empties the popups and gives both sides a fresh
	/// UserData, so no user, popup or game mode is left over from another test; Online mode with no
	/// intro camera is set here for every test.
	/// </summary>
	public InGameTests()
	{
		LoadTables();
		Scenes.MakeRoot();
		Singleton<PopupUI>.Instance.Clear();
		Singleton<UserManager>.Instance.LocalUser = new UserData();
		Singleton<UserManager>.Instance.RivalUser = new UserData();
		Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.Online;
		Singleton<GlobalData>.Instance.show_intro_camera = false;
	}

	public override void Dispose()
	{
		// Instance_noneCreate is used so that teardown clears a HUD only if a test made one, and
		// never creates one.
		if (InGameUI.Instance_noneCreate != null)
			InGameUI.Instance_noneCreate.Clear();
		base.Dispose();
	}

	// Logs in to the server stand-in; the match scene loads as a match is entered.
	private void LogIn()
	{
		// Connect, Regist and RegisterScenes must run in this order: the connection carries the
		// registration, and the scenes must be registered before a match can load its scene.
		Connect();
		Regist();
		RegisterScenes();
	}

	private static InGameManager StartFreeBattle()
	{
		// Asks for free battle 1 and waits until the match manager exists and its turn index is 0.
		// The extra Step lets that first turn settle before the caller acts on it.
		Singleton<MatchNetworkFrame>.Instance.RequestStartFreeBattle(1);
		Assert.True(Host.RunUntil(() => InGameManager.Instance_noneCreate != null && InGameManager.Instance_noneCreate.TurnIndex == 0));
		Host.Step();
		return InGameManager.Instance_noneCreate;
	}

	// The hits and penalties the stand-in sends, as a HUD would read them.
	class MatchLog
	{
		/// <summary>
		/// Hits and Shooters grow together: every hit sync adds one Shooters entry and all of its
		/// hits. An index into Shooters matches an index into Hits only while each sync carries one
		/// hit.
		/// </summary>
		public readonly System.Collections.Generic.List<HitInfo> Hits = new System.Collections.Generic.List<HitInfo>();
		public readonly System.Collections.Generic.List<long> Shooters = new System.Collections.Generic.List<long>();
		public Pack_TimeOutPenalty Penalty;
		public Pack_MatchEnd End;
		public MessageListener Listener;
		/// <summary>
		/// The listener is registered as soon as the log is made, so a test must call
		/// Listener.RemoveListener at its end.
		/// </summary>
		public MatchLog() { Listener = new MessageListener(this); }
		/// <summary>
		/// The ids in these attributes tie each handler to its packet type: hit sync, time-out
		/// penalty and match end.
		/// </summary>
		[ProtocolMethod((Nettention.Proud.RmiID)2006, eMethodSequence.Third)]
		void OnHit(Pack_HitSync p) { Shooters.Add(p.sessionID); Hits.AddRange(p.hitList); }
		[ProtocolMethod((Nettention.Proud.RmiID)2010, eMethodSequence.Third)]
		void OnPenalty(Pack_TimeOutPenalty p) { Penalty = p; }
		[ProtocolMethod((Nettention.Proud.RmiID)2007, eMethodSequence.Third)]
		void OnEnd(Pack_MatchEnd p) { End = p; }
	}

	// A sideways drag, held a frame, and a release on the player's shot, as the example gives them.
	// Aimed, the drag turns the aim onto the centre (655 px) and against the side wind (66 px a m/s).
	private static void Shoot(bool aimed)
	{
		// Waits until the drag input is active for the player's shot, then steps once so the drag
		// begins on a frame the shot accepts.
		Assert.True(Host.RunUntil(() => DragProcessor.IsActivated));
		Host.Step();
		// Worked example: with a wind of 1 m/s to the right, dx = 655 - 66 = 589, so five moves of
		// 117.8 px carry the touch from 300 to 889 px. Unaimed, dx is 0 and the shot goes straight
		// ahead.
		float dx = aimed ? 655f - 66f * FieldManager.Instance_noneCreate.Wind.x : 0f;
		Drag(new Vector2(dx / 5, 0), 5);
		// A Stationary frame at the end point comes before the release, so the aim is held at its
		// final yaw when Ended fires.
		Input.SetTouches(new Touch { position = new Vector2(300 + dx, 300), phase = TouchPhase.Stationary });
		Host.Step();
		Input.SetTouches(new Touch { position = new Vector2(300 + dx, 300), phase = TouchPhase.Ended });
		Host.Step();
		// Clearing the touches after the release stops the next frame from reading a leftover
		// touch.
		Input.SetTouches();
		Host.Step();
	}

	[Fact]
	public void FreeBattleFromTheLobbyIsShotToItsEndAndPaysItsChips()
	{
		StartGame();
		GuestToMain();
		// A stage the player can't pay for is refused.
		LocalPlayer.Chip = 500;
		Assert.True(UIScreen.Click("btnFreeBattles0"));
		Assert.Contains("You do not have enough chips.", UIScreen.Print());
		Assert.True(UIScreen.Click("btnOK"));
		LocalPlayer.Chip = 50000;

		MatchLog log = new MatchLog();
		Assert.True(UIScreen.Click("btnFreeBattles0"));
		// A second request while in the match starts no second match.
		Assert.True(Host.RunUntil(() => InGameManager.Instance_noneCreate != null));
		// The second request lands while the first match is running. The loop below would see the
		// wrong shooters if it started a second match.
		Singleton<MatchNetworkFrame>.Instance.RequestStartFreeBattle(1);
		// Aimed, then straight ahead (1 m left of the centre: off the target, or its edge with a
		// wind from the left), then aimed.
		foreach (bool aimed in new[] { true, false, true })
		{
			// Each turn must add two hits, the player's and then the rival's, unless the match
			// ends first. Shooters[hits] and Shooters[hits + 1] hold the two shooters in that
			// order.
			int hits = log.Hits.Count;
			Shoot(aimed);
			Assert.True(Host.RunUntil(() => log.Hits.Count == hits + 2 || log.End != null), UIScreen.Print());
			Assert.Equal(LocalPlayer.SessionID, log.Shooters[hits]);
			// An aimed shot must score at least 8. A straight one scores at most 1.
			Assert.True(aimed ? log.Hits[hits].point >= 8 : log.Hits[hits].point <= 1, "scored " + log.Hits[hits].point);
			Assert.Equal(GameServerStandIn.GameServer.RivalSessionID, log.Shooters[hits + 1]);
		}
		Assert.True(Host.RunUntil(() => log.End != null && InScene("Main")), UIScreen.Print());
		// From the starting 50,000, a win leaves 50,400 (a net gain of 400) and a loss leaves
		// 49,450 (a net loss of 550).
		bool won = log.End.winnerSessionID == LocalPlayer.SessionID;
		UIObjectProfile bar = UnityEngine.Object.FindObjectOfType<UIObjectProfile>();
		Assert.True(Host.RunUntil(() => Label(bar, "labelChip") == (won ? "50,400" : "49,450")), UIScreen.Print());
		log.Listener.RemoveListener();
	}

	[Fact]
	public void TurnNotShotInTheRoundTimeGetsThePenalty()
	{
		StartGame();
		GuestToMain();
		MatchLog log = new MatchLog();
		Assert.True(UIScreen.Click("btnFreeBattles0"));
		Assert.True(Host.RunUntil(() => InGameManager.Instance_noneCreate != null && InGameManager.Instance_noneCreate.TurnIndex == 0));
		InGameManager game = InGameManager.Instance_noneCreate;
		// The round time is 20 s; the client's pings every 10 s are the stand-in's clock.
		for (int i = 0; i < 30 * 20; ++i)
			Host.Step();
		Assert.Null(log.Penalty);
		Assert.True(Host.RunUntil(() => log.Penalty != null && game.TurnIndex == 1));
		// The penalty goes to the player who did not shoot, and the turn passes to index 1 with no
		// hit recorded.
		Assert.Equal(LocalPlayer.SessionID, log.Penalty.sessionID);
		Assert.Empty(log.Hits);
		log.Listener.RemoveListener();
	}

	private static InGameUI LoadHud(CommonDefines.PlayRules rule, CommonDefines.TutorialType tuto = CommonDefines.TutorialType.None)
	{
		// Makes a FieldManager only if none exists, so repeated calls in one test share the same
		// field.
		if (FieldManager.Instance_noneCreate == null)
			new GameObject("FieldManager").AddComponent<FieldManager>();
		InGameUI ui = InGameUI.Instance;
		// Three rounds and one shot per turn. The Step after Play lets the loaded panels come up
		// before the caller looks at the screen.
		ui.Load(new IngameData { rule_type = rule, tuto_type = tuto, max_round = 3, fire_per_turn = 1 }, 10f, false);
		ui.Play();
		Host.Step();
		return ui;
	}

	// Shown or hidden, anywhere under the UI root.
	private static T Find<T>(string name) where T : Component
	{
		// Searches every UIRoot, including inactive children, and returns the first component with
		// a matching name. It returns null if none is found.
		foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType<UIRoot>())
		{
			foreach (T c in root.GetComponentsInChildren<T>(true))
			{
				if (c.name == name)
					return c;
			}
		}
		return null;
	}

	[Fact]
	public void FriendBattleStartsOnlyWithFriendWhoPlays()
	{
		LogIn();
		// "nobody" is no known social player, so after 30 frames there must be no notice. The
		// friend is then added under the server lock, because the server reads SocialPlayers from
		// its own thread.
		Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle("nobody", 2);
		Host.RunUntil(() => false, 30);
		Assert.Empty(Singleton<FriendVsManager>.Instance.m_listNoti);

		lock (m_server.Lock)
			m_server.SocialPlayers["fb7"] = new SocialFriendInfo { strFBUserID = "fb7", i64UserID = 7, strNickName = "Robin", i32Level = 4 };
		Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle("fb7", 2);
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.m_listNoti.Count > 0));
		FriendVsManager.NotiData noti = Singleton<FriendVsManager>.Instance.m_listNoti[0];
		Assert.Equal(FriendVsManager.NotiType.FinalReply, noti.type);

		// Answering the FinalReply notice with its key starts the match. The battle id 2 asked for
		// sets the pvp id and an entry fee of 2000, and the friend becomes the rival.
		Singleton<MatchNetworkFrame>.Instance.RequestFinalReplyFriendBattle(noti.i64UserID, noti.strFBUserID, noti.key_value);
		Assert.True(Host.RunUntil(() => InGameManager.Instance_noneCreate != null && InGameManager.Instance_noneCreate.TurnIndex == 0));
		Assert.Equal(2, Singleton<GlobalData>.Instance.selected_pvp_id);
		Assert.Equal(2000, Singleton<GlobalData>.Instance.entry_fee);
		Assert.Equal("Robin", Singleton<UserManager>.Instance.RivalUser.playerData.NickName);
	}

	private static void Drag(Vector2 delta, int frames)
	{
		// Presses at (300, 300), then moves by delta on each frame, so after n frames the touch is
		// at 300 + n·delta. The touch is still down when this returns, and the caller must release
		// it.
		Input.SetTouches(new Touch { position = new Vector2(300, 300), phase = TouchPhase.Began });
		Host.Step();
		for (int i = 0; i < frames; ++i)
		{
			Input.SetTouches(new Touch { position = new Vector2(300, 300) + delta * (i + 1), deltaPosition = delta, phase = TouchPhase.Moved });
			Host.Step();
		}
	}

	// The aim's turn to the right, in degrees.
	private static float Yaw(AimController aim)
	{
		// DeltaAngle maps the 0–360 Euler angle into −180 to 180, so a turn to the left reads as a
		// negative yaw.
		return Mathf.DeltaAngle(0f, aim.m_aimTrans.eulerAngles.y);
	}

	[Fact]
	public void DragAimsOnlyOnOwnShotAndFollowsSensitivity()
	{
		LocalPlayer.SessionID = 5;
		Scenes.BuildInGame();
		InGameManager game = InGameManager.Instance_noneCreate;
		AimController aim = UnityEngine.Object.FindObjectOfType<AimController>();
		// The rival (6) is listed first, so start team 0 gives the rival the first shot.
		game.SetMatchInfo(new Pack_MatchInfo { pvpTableID = 1, sessionIDs = { 6, 5 } });
		Host.Step();
		AimController.SetSensitivity();
		// Screen 320 dpi between the table's 100 and 400.
		Assert.Equal(73, AimController.GetSensitivity());

		// The rival's shot: drags go nowhere.
		game.SetStartTeamIndex(0);
		Drag(new Vector2(20, 0), 5);
		Assert.Equal(0f, Yaw(aim));
		Input.SetTouches();
		Host.Step();

		// Own shot: while pulling only sideways drags turn the aim.
		game.SetFireEvent(new Pack_HitSync { sessionID = 6 });
		game.ProcessReadyToShot();
		Host.Step();
		Drag(new Vector2(0, 20), 5);
		// A drag straight down must leave the pitch at 0, because only sideways movement turns the
		// aim.
		Assert.Equal(0f, Mathf.DeltaAngle(0f, aim.m_aimTrans.eulerAngles.x));
		Drag(new Vector2(10, 0), 3);
		float fast = Yaw(aim);
		Assert.True(fast > 0f);
		Input.SetTouches();
		Host.Step();
		// Releasing the touch resets the drag start to zero.
		Assert.False(DragProcessor.DragStartPos != Vector3.zero);

		// Lowest sensitivity: the same drag turns the aim less.
		aim.ApplySensitivity(0f);
		Assert.Equal(0, AimController.GetSensitivity());
		// AimCancel brings the yaw back to 0, so the same 3×10 px drag can be compared with the
		// one at default sensitivity.
		aim.AimCancel();
		Drag(new Vector2(10, 0), 3);
		Assert.InRange(Yaw(aim), 0.001f, fast * 0.9f);
		Input.SetTouches();
		Host.Step();

		// First person: an aim turned left stays there on the next touch.
		Singleton<GlobalData>.Instance.isFpsCtrl = true;
		// First-person control with ±5° limits. The second, motionless touch must not reset the
		// yaw to the centre.
		aim.Init(-5f, 5f, -5f, 5f);
		aim.AimCancel();
		Drag(new Vector2(-100, 0), 3);
		Assert.True(Yaw(aim) < 0f);
		Input.SetTouches();
		Host.Step();
		Drag(new Vector2(0, 0), 1);
		Assert.True(Yaw(aim) < 0f);
		Input.SetTouches();
		Host.Step();

		// A tap ends where it was pressed.
		Vector3 end = Vector3.zero;
		// Only the third callback is set. It receives the release position, which for a tap must
		// be where the press began.
		UnityEngine.Object.FindObjectOfType<InputManager>().SetEvent(null, null, pos => end = pos);
		Input.SetTouches(new Touch { position = new Vector2(40, 50), phase = TouchPhase.Began });
		Host.Step();
		Input.SetTouches(new Touch { position = new Vector2(40, 50), phase = TouchPhase.Ended });
		Host.Step();
		Assert.Equal(new Vector3(40, 50, 0), end);
	}

	[Fact]
	public void SensitivityMarkerInTableKeepsDefaultDpi()
	{
		// Loads only the two sensitivity keys with the values 1 and 100. SetSensitivity must then
		// store 100 as the aim DPI in local data.
		Singleton<TableManager>.Instance.LoadTable(TableManager.TableType.CommonConfig, "[{\"Key\":\"Sensitivity_Y\",\"Value1\":\"1\"},{\"Key\":\"Sensitivity_Z\",\"Value1\":\"100\"}]");
		AimController.SetSensitivity();
		Assert.Equal(100f, Singleton<LocalData>.Instance.LoadFloat(LocalData.DataType.AimControl_DPI, 0f));
	}

	[Fact]
	public void HudPanelFollowsRuleAndTutorial()
	{
		// The Bingo rule brings up its own panel, and Clear must take it down again.
		LoadHud(CommonDefines.PlayRules.Bingo);
		Assert.Contains("Panel InGamePvPBingo", UIScreen.Print());
		InGameUI.Instance.Clear();
		Host.Step();
		Assert.DoesNotContain("Panel InGamePvPBingo", UIScreen.Print());

		// With a tutorial set, the tutorial panel takes the place of the Stage panel.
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
		// The indicator is found while hidden. A wind change before ReadyToShot must not show it.
		UIObjectWindIndicator wind = Find<Transform>("windIndicator").GetComponent<UIObjectWindIndicator>();
		EventManager.ExecuteEvent_ChangeWind(new Vector3(2.37f, 0, 0));
		Assert.False(wind.gameObject.activeSelf);

		ui.ReadyToShot();
		EventManager.ExecuteEvent_ChangeWind(new Vector3(2.37f, 0, 0));
		// 2.37 is shown as "2.3". This matches the label rule checked in the wind test: round(2.37
		// − 0.05, 2) = 2.32, formatted to one decimal place.
		Assert.Contains("\"2.3\"", UIScreen.Print());
		// No wind without a wind-stop item hides the indicator.
		EventManager.ExecuteEvent_ChangeWind(Vector3.zero);
		Assert.False(wind.gameObject.activeSelf);

		CommonDefines.TimeoutWarningLevel level = CommonDefines.TimeoutWarningLevel.None;
		Action<CommonDefines.TimeoutWarningLevel> handler = l => level = l;
		EventManager.SetTimeoutWarning(handler, true);
		// With the last flag false, no warning is raised even at 4 s. With it true, 4 s gives
		// Warning and 1 s gives Danger.
		ui.UpdateTimer(4f, 0.4f, false);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.None, level);
		ui.UpdateTimer(4f, 0.4f, true);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.Warning, level);
		ui.UpdateTimer(1f, 0.1f, true);
		Assert.Equal(CommonDefines.TimeoutWarningLevel.Danger, level);
		// The handler is removed so that later tests do not write to this test's local variable.
		EventManager.SetTimeoutWarning(handler, false);
		ui.Clear();
	}

	[Fact]
	public void TargetRecordIndicatorPlacesHitsAndColoursCount()
	{
		GameObject obj = new GameObject("indicator");
		// The component is added while the object is inactive, and the sprite goes on the
		// hit-record child before the object is activated, so the indicator starts with its parts
		// in place.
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

		// 2 of 3 shows "2/3" in the orange colour. A total of 0 leaves the label empty.
		indicator.UpdateData(2, 3, null, null);
		Assert.Equal("2/3", label.text);
		Assert.Equal((Color)new Color32(227, 98, 42, 255), label.color);
		indicator.UpdateData(1, 0, null, null);
		Assert.Equal(string.Empty, label.text);
		indicator.Clear();
		// Clear removes every hit mark.
		Assert.Empty(obj.GetComponentsInChildren<UISprite>());
	}

	// A match notice as the network hands it to the client, then a frame.
	private static void Receive(int id, Packable body)
	{
		Nettention.Proud.Message msg = new Nettention.Proud.Message();
		// A null body sends an empty message. The Step lets the handlers' effects reach the scene.
		if (body != null)
			PackableUtil.Write(msg, body);
		MessageListener.Dispatch((Nettention.Proud.RmiID)id, msg);
		Host.Step();
	}

	// The match scene on stage 1 (three sets), player 5 against 6, started by its notices.
	private static InGameManager StartHud()
	{
		// Init resets the match network frame, so StartHud can be called twice in one test.
		Singleton<MatchNetworkFrame>.Instance.Init();
		LocalPlayer.SessionID = 5;
		Singleton<UserManager>.Instance.RivalUser.playerData.SessionID = 6;
		Scenes.BuildInGame();
		Host.Step();
		// The match info lists player 5 first. The notice that follows it carries no body.
		Receive(2003, new Pack_MatchInfo { pvpTableID = 1, sessionIDs = { 5, 6 } });
		Receive(2004, null);
		return InGameManager.Instance_noneCreate;
	}

	// The hits of turns in order, the player's first, each followed by the round sync.
	private static void Hits(params int[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			// Even indices are the player's (5) and odd ones the rival's (6), all on target 1.
			Pack_HitSync hit = new Pack_HitSync { sessionID = i % 2 == 0 ? 5 : 6 };
			hit.hitList.Add(new HitInfo { targetId = 1, point = points[i] });
			Receive(2006, hit);
			Receive(2014, null);
		}
	}

	private static string Row(int row, string label)
	{
		// Row 0 holds the player's scores and row 1 the rival's.
		return Label(Find<UIObjectScoreProfile>("scoreProfiles" + row), label);
	}

	[Fact]
	public void HitsOfTwoSetsFillBothRowsAndMarkTheTarget()
	{
		StartHud();
		// Set 1 to the player (2 points), set 2 to the rival.
		Hits(9, 7, 5, 8);
		Assert.Equal(new[] { "9", "5", "2" }, new[] { Row(0, "labelScores0"), Row(0, "labelScores1"), Row(0, "labellTotalScore") });
		Assert.Equal(new[] { "7", "8", "2" }, new[] { Row(1, "labelScores0"), Row(1, "labelScores1"), Row(1, "labellTotalScore") });
		UISprite[] marks = Find<UIObjectTargetRecordIndicator>("targetRecord").GetComponentsInChildren<UISprite>();
		Assert.Equal(2, Array.FindAll(marks, m => m.spriteName == "PointDotMe").Length);
		Assert.Equal(2, Array.FindAll(marks, m => m.spriteName == "PointDotEnemy").Length);
		// The set's scores so far and the last hit's points.
		Assert.Equal(new ushort[] { 5, 8 }, Find<UIObjectScoreMarker>("scoreMarker").GetData());
		Assert.Equal("8", Find<UILabel>("labelTargets").text);

		// A score effect played from the end of another ends once, after its own flight.
		UIObjectScoreMoveEff eff = Find<UIObjectScoreMoveEff>("scoreMoveEff");
		eff.Clear();
		int ends = 0;
		// The first end plays a second effect from inside its own callback. The 300 frames that
		// follow check that this does not set off a third end.
		eff.Init(() => { if (++ends == 1) eff.PlayNoEffect(7, CommonDefines.ScoreUpdateArgument.None, Vector3.one); });
		eff.PlayNoEffect(9, CommonDefines.ScoreUpdateArgument.None, Vector3.one);
		Assert.True(Host.RunUntil(() => ends == 2));
		Host.RunUntil(() => ends > 2, 300);
		Assert.Equal(2, ends);
	}

	[Fact]
	public void LevelLastSetGoesToAShootOffOnTheBanner()
	{
		InGameManager game = StartHud();
		// A third set of 6 against 7 goes to the rival, so the match is decided. With 6 against 6,
		// each side gets one point, the score is 3–3, and the match goes to a shoot-off.
		Hits(9, 7, 5, 8, 6, 7);
		Assert.False(game.IsExtendedMode());

		game = StartHud();
		Hits(9, 7, 5, 8, 6, 6);
		Assert.True(game.IsExtendedMode());
		Assert.True(Find<Transform>("objShootoff").gameObject.activeInHierarchy);
		// The shoot-off arrow shows its distance from the centre.
		Hits(8);
		Assert.Equal("0.00", Find<UILabel>("labelDistance").text);
	}

	[Fact]
	public void TurnsWindShowsOnTheIndicatorAndAWindStopStopsIt()
	{
		LogIn();
		Singleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.Type.IngameConsumableItem1);
		Give(501, 1);
		InGameManager game = StartFreeBattle();
		UIObjectWindIndicator indicator = Find<UIObjectWindIndicator>("windIndicator");
		float speed = Mathf.Abs(FieldManager.Instance_noneCreate.Wind.x);
		Assert.True(indicator.gameObject.activeSelf);
		// Worked example: a speed of 2.37 gives round(2.32, 2), shown as "2.3". Any speed below
		// 0.15 shows the floor of "0.1".
		Assert.Equal(Math.Max(Math.Round(speed - 0.05f, 2), 0.1f).ToString("F1"), Find<UILabel>("labelSpeed").text);

		// The item's tutorial was marked complete before the match, so the click uses the item at
		// once instead of opening the tutorial.
		Assert.True(UIScreen.Click("btnItem1"));
		Assert.True(Host.RunUntil(() => game.GetWindBreak()));
		// Stopped, not hidden as a calm turn would be.
		Assert.True(indicator.gameObject.activeSelf);

		// Either player's profile opens from the HUD and closes on its button.
		Assert.True(UIScreen.Click("btnProfile"));
		Assert.True(Panel<PanelPopupProfile>("PanelPopupProfile").IsIn);
		Assert.True(UIScreen.Click("btnClose"));
		Assert.False(Panel<PanelPopupProfile>("PanelPopupProfile").IsIn);
	}

	private GameItem Give(int tableID, int count)
	{
		// The client and the server each get their own GameItem with the same values. The client's
		// copy is returned so that a test can watch its DurablePoint change.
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
		// Using the item on the player's own shot takes one charge, 2 → 1, and removes the button
		// for the rest of the turn.
		Assert.True(Host.RunUntil(() => wind.DurablePoint == 1));
		Host.Step();
		Assert.DoesNotContain("[btnItem1]", UIScreen.Print());

		// Asked on the rival's shot: reserved, then cancelled.
		m_server.RivalShotDelay = 60000;
		Shoot(false);
		Assert.True(Host.RunUntil(() => game.TurnIndex == 1));
		Singleton<MatchNetworkFrame>.Instance.RequestUseItem(502);
		Assert.True(Host.RunUntil(() => LocalPlayer.GetConsumeItemState(502) == Enum_ConsumeItemState.Reserve));
		Host.Step();
		Assert.True(Find<Transform>("objUseItem2").gameObject.activeSelf);
		Singleton<MatchNetworkFrame>.Instance.RequestUseItemCancel(502);
		Assert.True(Host.RunUntil(() => LocalPlayer.GetConsumeItemState(502) == Enum_ConsumeItemState.None));
		Host.Step();
		Assert.False(Find<Transform>("objUseItem2").gameObject.activeSelf);
		// A cancelled reservation uses up nothing, so one charge is still left.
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

		// The purchase's reply, after the item and the player's record, takes the touch block down.
		Assert.True(Host.RunUntil(() => !Singleton<PopupUI>.Instance.GetPanel("PanelLoading").IsIn));
		// With no cash, the ×5 buy opens the in-game cash shop instead of buying.
		LocalPlayer.Cash = 0;
		Assert.True(UIScreen.Click("btnPopup2Buy5"));
		PanelPopupShopCashIngame shop = Panel<PanelPopupShopCashIngame>("PanelShopCashIngame");
		Assert.True(shop.IsIn);
		// The cash is sold through the store, which answers unpaid.
		Assert.Equal("Cash", Label(shop, "labelTitle"));
		Assert.True(UIScreen.Click("btnBuy"));
		Assert.True(Host.RunUntil(() => UIScreen.Print().Contains("The purchase failed.")));
		Assert.Equal(0, LocalPlayer.Cash);
	}

	[Fact]
	public void ArrowPoolReusesArrowsAndNeverHandsOneOutTwice()
	{
		ArrowManager manager = new GameObject("ArrowManager").AddComponent<ArrowManager>();
		manager.transform.Find("prefabArrow").gameObject.AddComponent<ArrowObject>();
		// Calling InitPool twice must leave one pool. Arrows are only made as they are asked for,
		// as the count of three below shows. An unknown table id gets no arrow.
		manager.InitPool(2);
		manager.InitPool(5);
		Assert.Null(manager.GetArrow(999, false));

		ArrowObject loaded = null;
		ArrowObject a = manager.GetArrow(201, false, false, r => loaded = r);
		ArrowObject b = manager.GetArrow(202, true);
		Assert.Same(a, loaded);
		Assert.Equal("Arrow_1", a.name);
		// The second flag adds the "_B" suffix to the name. The number is the arrow's order in the
		// pool.
		Assert.Equal("Arrow_2_B", b.name);
		Assert.Same(a, manager.Get(a.RigidBody));

		manager.Free(a);
		// A second Free of the same arrow must not put it back twice. Otherwise c and d would be
		// the same object.
		manager.Free(a);
		Assert.False(a.gameObject.activeSelf);
		ArrowObject c = manager.GetArrow(201, false);
		ArrowObject d = manager.GetArrow(201, false);
		Assert.NotSame(c, d);
		// The three are a (taken again as c or d), b and one new arrow. The −1 leaves out the
		// prefab child.
		Assert.Equal(3, manager.GetComponentsInChildren<ArrowObject>(true).Length - 1);

		ArrowObject shown = manager.GetDisplayArrow(201, false, null);
		// A display arrow is not registered by its rigid body, and ClearArrows removes the rest of
		// the registrations.
		Assert.Null(manager.Get(shown.RigidBody));
		manager.ClearArrows();
		Assert.Null(manager.Get(c.RigidBody));
	}

	[Fact]
	public void AiEmoticonsFollowTypeRatesAndBlocks()
	{
		// A fixed seed makes the 200 draws the same on every run. At a rate of 30 %, about 60 are
		// expected, and the range 30–100 allows for that.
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
		// NONE, a blocked user and emoticons switched off each return −1. Each setting is put back
		// afterwards, so the HUD part sees the defaults.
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
		// The second Log must add nothing, because the first one writes both reports and then
		// empties the list.
		MonoSingleton<Crashes>.Instance.Log();

		string[] lines = File.ReadAllLines(Singleton<FileLog>.Instance.FilePath);
		Assert.Equal(2, lines.Length);
		Assert.Contains("IOS Crash Time:", lines[0]);
		Assert.Contains("null reference", lines[0]);
		Assert.Contains("out of memory", lines[1]);
		Assert.Empty(CrashReport.reports);
	}
}
