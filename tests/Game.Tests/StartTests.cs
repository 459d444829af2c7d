using System;
using System.Net.Sockets;
using Facebook.Unity;
using GameServerStandIn;
using Nettention.Proud;
using NetworkCommon;
using Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start through InitScene against the server stand-in: title, guest and Facebook logins,
// offline mode, connection upkeep and the restore of store purchases.
public class StartTests : TestWorld
{
	public StartTests()
	{
		// StartGame clears leftover store purchases, starts the server, points UrlData at it and
		// registers the scene builders.
		StartGame();
	}

	[Fact]
	public void BootShowsTheLoginButtonsOnceRegistered()
	{
		Boot();
		Assert.True(Shown("btnFacebookLogin"));
		// Booting registers a player, so a player id is saved before any login is clicked.
		Assert.False(string.IsNullOrEmpty(Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID)));
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void GuestLoginReachesMainAndTheNextStartNeedsNoClick()
	{
		// The server clock is read as UTC whatever the device's time zone.
		Environment.SetEnvironmentVariable("TZ", "Asia/Seoul");
		// TimeZoneInfo caches the local zone, so the cache is cleared after TZ is set and again
		// after it is restored, keeping other tests on the default zone.
		TimeZoneInfo.ClearCachedData();
		try
		{
			GuestToMain();
			Assert.InRange((Singleton<GlobalData>.Instance.GetServerTime() - DateTime.UtcNow).TotalMinutes, -1, 1);
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", null);
			TimeZoneInfo.ClearCachedData();
		}
		string id = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID);

		// The relaunch reaches Main without a click, and the id saved by the first start is
		// reused.
		Relaunch();
		Assert.Equal(id, Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID));
		Assert.False(FB.IsLoggedIn);
	}

	// The next launch of the program on the same device, with the login it saved.
	private static void Relaunch()
	{
		// Saving before Host.Reset keeps the stored login for the next start. The builders are
		// registered again before Splash loads.
		PlayerPrefs.Save();
		Host.Reset();
		RegisterScenes();
		SceneManager.LoadScene("Splash");
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
	}

	[Fact]
	public void FacebookLoginAttachesTheAccountAndRestarts()
	{
		FB.TestUserId = "900777";
		// A token that expires within ten days is refreshed by the login of the restart.
		FB.TestTokenLifetime = TimeSpan.FromDays(5);
		Boot();
		Assert.True(UIScreen.Click("btnFacebookLogin"));
		FB.TestTokenLifetime = TimeSpan.FromDays(60);
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
		Assert.True(AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow.AddDays(10));

		// The restart logged in as the account the Facebook id was attached to.
		ServerPlayer account = m_server.FacebookAccounts["900777"];
		// The saved id and key are the attached account's own, so the restart signed in as that
		// server player.
		Assert.Same(account, m_server.Players[Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID)]);
		Assert.Equal(account.Key, Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerKey));
		Assert.Equal("facebook", PlayerPrefs.GetString("platform"));

		// The next launch finds the Facebook token and lists the friends who play from the start.
		m_server.SocialPlayers["900101"] = new SocialFriendInfo { strFBUserID = "900101", i64UserID = 900101, i64FrontSessionID = 1 };
		Relaunch();
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.OnlineCount == 1), UIScreen.Print());
	}

	[Fact]
	public void PrivacyNoticeAndTargetedAdAnswersComeBeforeTheLobby()
	{
		Application.systemLanguage = SystemLanguage.German;
		try
		{
			Boot();
			Assert.True(UIScreen.Click("btnGuestLogin"));
			Assert.True(Host.RunUntil(() => Shown("PanelPopupPrivacy1")), UIScreen.Print());
			Assert.True(UIScreen.Click("btnAgree"));
			Assert.True(Host.RunUntil(() => Shown("PanelPopupTargetedAd")), UIScreen.Print());
			Assert.True(UIScreen.Click("btnYes"));
			Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
			// Agreeing to the privacy notice and answering yes leaves privacy_policy at 2.
			Assert.Equal(2, Singleton<GlobalData>.Instance.privacy_policy);
		}
		finally
		{
			// The language is restored in finally, so a failed assert doesn't leave German set for
			// other tests.
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void OfflineButtonRestartsOnTheShippedTables()
	{
		// The button shows while the client connects.
		SceneManager.LoadScene("Splash");
		Assert.True(Host.RunUntil(() => Shown("btnOffline")));
		Assert.True(UIScreen.Click("btnOffline"));
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
		Assert.Equal(CommonDefines.GameMode.Offline, Singleton<GlobalData>.Instance.game_mode);
		// The lobby shows the offline bar.
		Assert.True(Host.RunUntil(() => Shown("btnStamina") && !Shown("btnTicket")));
	}

	[Fact]
	public void LobbyMenuOpensTheRewardCenterAndTheItemBarShowsItsChips()
	{
		GuestToMain();
		UIObjectProfile bar = UnityEngine.Object.FindObjectOfType<UIObjectProfile>();
		// A guest starts with 50,000 chips, and claiming the reward raises this to 50,500.
		Assert.True(Host.RunUntil(() => Label(bar, "labelChip") == "50,000"));
		Assert.True(UIScreen.Click("btnRewardCenter"));
		Assert.True(Singleton<PopupUI>.Instance.GetPanel("PanelPopupRewardCenter").IsIn);
		Assert.True(UIScreen.Click("btnReward"));
		Assert.True(Host.RunUntil(() => Label(bar, "labelChip") == "50,500"), UIScreen.Print());
	}

	[Fact]
	public void FriendChallengeOffersChipsWhenTooFewElseOkReplies()
	{
		m_server.SocialPlayers["900101"] = new SocialFriendInfo { strFBUserID = "900101", i64UserID = 900101, i64FrontSessionID = 1 };
		FB.TestUserId = "900001";
		Boot();
		Assert.True(UIScreen.Click("btnFacebookLogin"));
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
		// The lobby record is fetched to reset the friend's challenge state later.
		LobbyPlayer lobby = m_server.GetLobby(m_server.FacebookAccounts["900001"]);

		// Stage 3 costs 11,000: with fewer chips OK offers a chip pack and sends no reply.
		Assert.True(Host.RunUntil(() => UIScreen.Print().Contains("Ann challenges you on stage 3. Accept?")), UIScreen.Print());
		// 8,000 is below the stage's 11,000, so OK opens the exchange popup.
		LocalPlayer.Chip = 8000;
		Assert.True(UIScreen.Click("btnOK"));
		Assert.True(Host.RunUntil(() => Singleton<PopupUI>.Instance.GetPanel("PanelPopupExchange").IsIn));
		Assert.True(UIScreen.Click("btnClose"));

		// The friend asks again; with enough chips OK replies and the friend starts the match.
		lock (m_server.Lock)
		{
			lobby.Challenge = null;
			lobby.FriendPings = 0;
		}
		LocalPlayer.Chip = 50000;
		Assert.True(Host.RunUntil(() => Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage").IsIn));
		Assert.True(UIScreen.Click("btnOK"));
		// With 50,000 chips OK is accepted, and the lobby sees the match on stage 3 with the
		// challenge closed.
		Assert.True(Host.RunUntil(() => Singleton<GlobalData>.Instance.selected_pvp_id == 3));
		Assert.False(lobby.ChallengeOpen);
	}

	[Fact]
	public void UnreachableServerShowsTheOfflinePopup()
	{
		m_server.Stop();
		// The server is stopped and the URL points to a port with no listener, so the connection
		// fails and the offline popup appears.
		UrlData.ServerUrl = "http://127.0.0.1:9";
		SceneManager.LoadScene("Splash");
		Assert.True(Host.RunUntil(() => Shown("PanelPopupOfflineMode")), UIScreen.Print());

		Assert.True(UIScreen.Click("btnOffline"));
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
	}

	[Fact]
	public void MaintenancePopupShowsItsEndAndOffersOfflineMode()
	{
		m_server.MaintenanceText = "2030-01-02 03:04:05";
		SceneManager.LoadScene("Splash");
		Assert.True(Host.RunUntil(() => Shown("PanelPopupMaintanence")), UIScreen.Print());
		// The maintenance end text from the server appears on screen.
		Assert.Contains("2030", UIScreen.Print());

		Assert.True(UIScreen.Click("btnOffline"));
		Assert.True(Host.RunUntil(() => InScene("Main")), UIScreen.Print());
		Assert.Equal(CommonDefines.GameMode.Offline, Singleton<GlobalData>.Instance.game_mode);
	}

	[Fact]
	public void SecondLoginOfTheAccountShowsTheQuitPopup()
	{
		GuestToMain();
		string id = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID);
		string key = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerKey);

		// Another device signs in with the same account.
		using (TcpClient tcp = new TcpClient(GameServer.Address, m_server.GamePort))
		{
			NetworkStream stream = tcp.GetStream();
			// The second connection authorises with the saved id and key, then registers with the
			// GUID key from the auth reply.
			Pack_Authorization_Result auth = Request<Pack_Authorization_Result>(stream, RmiID.RmiID_ToClient_VersionServer_Auth, new Pack_Authorization { id = id, key = key });
			Request<Pack_FrontServerRegistResult>(stream, RmiID.RmiID_ToClient_FrontServerRegist, new Pack_FrontServerRegist { playerID = id, guid = auth.instantGUIDKey });

			Assert.True(Host.RunUntil(() => Shown("PanelPopupMessage")), UIScreen.Print());
			Assert.True(UIScreen.Click("btnOK"));
			// Clicking OK on the duplicate-login message quits the application.
			Assert.True(Host.RunUntil(() => Application.HasQuit));
		}
	}

	private static T Request<T>(NetworkStream stream, RmiID id, Packable body)
	{
		Message msg = new Message();
		PackableUtil.Write(msg, body);
		MessageFrame.Write(stream, id, msg);
		RmiID replyId;
		// Frames are sent with the request id and replies are read until one carries the same id;
		// others are skipped. If Read returns false, the loop stops and the last frame read is
		// parsed.
		while (MessageFrame.Read(stream, out replyId, out msg) && replyId != id)
		{
		}
		return PackableUtil.Read<T>(msg);
	}

	[Fact]
	public void NetworkGoingAndComingBackShowsTheOfflineThenTheOnlineBanner()
	{
		GuestToMain();
		PanelPopupFloating banner = Panel<PanelPopupFloating>("PanelPopUpFloating");
		// The offline banner is the Animation object under the floating panel, found even while
		// inactive.
		GameObject offline = banner.GetComponentInChildren<Animation>(true).gameObject;
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.True(Host.RunUntil(() => banner.IsIn && offline.activeSelf));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.True(Host.RunUntil(() => !offline.activeSelf));
		// When the network comes back only the offline object hides, and the banner stays in.
		Assert.True(banner.IsIn);
	}

	[Fact]
	public void PingGoesOutEveryTenSecondsWhileConnected()
	{
		GuestToMain();
		int before = m_server.PingCount;
		// 900 steps are run first, then up to 100 more, and the test expects three or four new
		// pings.
		for (int i = 0; i < 30 * 30; ++i)
			Host.Step();
		Assert.True(Host.RunUntil(() => m_server.PingCount - before >= 3, 100));
		Assert.InRange(m_server.PingCount - before, 3, 4);
	}

	[Fact]
	public void UnconsumedStorePurchaseIsRestoredAndConsumed()
	{
		// One purchase is added to the store without being consumed before the guest login.
		BillingStore.AddPurchased("cash_100", "receipt-1", 7);
		GuestToMain();

		Assert.Contains("receipt-1", m_server.RestoredReceipts);
		// At login the receipt is restored on the server and consumed from the store, and cash
		// becomes 200.
		Assert.Empty(BillingStore.GetPurchased());
		Assert.Equal(200, LocalPlayer.Cash);

		// The same receipt again gives nothing.
		Singleton<GameObjectNetworkFrame>.Instance.RequestRestorePurchasedItem(21, "receipt-1", 7);
		// Twenty steps give a second restore time to answer, and cash staying at 200 shows the
		// receipt is credited once.
		Host.RunUntil(() => false, 20);
		Assert.Equal(200, LocalPlayer.Cash);
	}
}
