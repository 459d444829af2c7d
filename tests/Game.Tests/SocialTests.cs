using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using GameServerStandIn;
using Nettention.Proud;
using NetworkCommon;
using UnityEngine;
using Xunit;

// Social popups against the server stand-in and the Facebook stand-in (jobs 21 to 24). The Facebook
// stand-in's friends: Ann 900101 and Ben 900102 play, Cat 900103 can be invited.
public class SocialTests : IDisposable
{
	private const string Ann = "900101";
	private const string Ben = "900102";
	private readonly GameServer m_server = new GameServer();
	private ServerPlayer m_player;

	public SocialTests()
	{
		Host.Reset();
		UIPopupPanelManager.CloseAll();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "social-tests-" + Guid.NewGuid().ToString("N"));
		foreach (TableManager.TableType type in Enum.GetValues(typeof(TableManager.TableType)))
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Tables", type + ".json");
			if (File.Exists(file))
				Singleton<TableManager>.Instance.LoadTable(type, File.ReadAllText(file));
		}
		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.SetParent(root.transform, false);
		camera.AddComponent<Camera>().orthographic = true;

		// Ann is online with this build; Ben is offline with an older one.
		m_server.SocialPlayers[Ann] = new SocialFriendInfo { strFBUserID = Ann, i64FrontSessionID = 5, strBuildVersion = VersionValues.BuildVersion, i32Revision = int.Parse(VersionValues.ResourceVersion) };
		m_server.SocialPlayers[Ben] = new SocialFriendInfo { strFBUserID = Ben, strBuildVersion = "0.9.0" };
		m_server.Start();
		Singleton<GameObjectNetworkFrame>.Instance.Init();
		Singleton<MatchNetworkFrame>.Instance.Init();
		SessionManager session = MonoSingleton<SessionManager>.Instance;
		bool connected = false;
		session.ConnectGameServer(GameServer.Address, (ushort)m_server.GamePort, () => connected = true, e => { });
		Assert.True(Host.RunUntil(() => connected));
		session.SendMessage(RmiID.RmiID_ToClient_VersionServer_Auth, new Pack_Authorization());
		Assert.True(Host.RunUntil(() => { lock (m_server.Lock) return m_server.Players.Count > 0; }));
		lock (m_server.Lock)
		{
			foreach (ServerPlayer player in m_server.Players.Values)
				m_player = player;
		}
		Player local = Singleton<UserManager>.Instance.LocalUser.playerData;
		local.ID = 0;
		session.SendMessage(RmiID.RmiID_ToClient_FrontServerRegist, new Pack_FrontServerRegist { playerID = m_player.Id, guid = m_player.InstantKey });
		Assert.True(Host.RunUntil(() => local.ID == m_player.DatabaseID));
		FB.TestUserId = "900001";
		FB.LogInWithReadPermissions();
	}

	public void Dispose()
	{
		FB.LogOut();
		Host.Reset();
		m_server.Stop();
	}

	// The server learns which Facebook friends play, as the lobby does after login.
	private void SendFriendLists()
	{
		Singleton<FriendVsManager>.Instance.SendFBFriendLists();
		Assert.Equal(2, Singleton<FriendVsManager>.Instance.FriendCount);
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.GetFriendDataInPage(0) != null));
	}

	private static GameObject Child(Component c, string name)
	{
		return Find(c.transform, name).gameObject;
	}

	private static Transform Find(Transform t, string name)
	{
		foreach (Transform child in t)
		{
			Transform found = child.name == name ? child : Find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	// The rows a view holds under its wrap content.
	private static List<T> AddRows<T>(Component owner, string list, int count) where T : Component
	{
		List<T> rows = new List<T>();
		for (int i = 0; i < count; i++)
		{
			GameObject row = new GameObject("row" + i);
			row.transform.SetParent(Child(owner, list).transform, false);
			rows.Add(row.AddComponent<T>());
		}
		return rows;
	}

	private static void Click(Component c, string name)
	{
		Child(c, name).SendMessage("OnClick");
	}

	private static string Text(Component c, string name)
	{
		return Child(c, name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void VsFriendPopupListsOnlineFriendFirstAndChallengeSendsTheBattle()
	{
		SendFriendLists();
		PanelPopupVsFriend panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupVsFriend>("PanelPopupVsFriend");
		List<UIObjectVsFriendData> rows = AddRows<UIObjectVsFriendData>(panel, "wrapContent", 3);
		UIPopupPanelManager.PlayPopup(panel);
		Assert.True(Host.RunUntil(() => rows[0].GetID() != null && !Child(panel, "loading").activeSelf));

		// Both play: online Ann first, Ben offline with another build cannot be challenged.
		Assert.Equal(Ann, rows[0].GetID());
		Assert.True(Child(rows[0], "objOnline").activeSelf);
		Assert.True(Child(rows[0], "BtnChallengeOn").activeSelf);
		Assert.Equal(Ben, rows[1].GetID());
		Assert.Equal("Offline", Text(rows[1], "labelOffline"));
		Assert.True(Child(rows[1], "BtnNotAble").activeSelf);
		Assert.False(Child(rows[1], "BtnChallengeOn").activeSelf);
		Assert.False(rows[2].gameObject.activeSelf);

		Click(rows[0], "BtnChallengeOn");
		PanelPopupStageSelect stages = Singleton<PopupUI>.Instance.GetPanel<PanelPopupStageSelect>("PanelPopupStageSelect");
		Assert.True(stages.IsIn);
		Assert.Equal("Challenge Ann: pick a stage", Text(stages, "labelTitle"));
		Assert.Equal("550", Text(stages, "labelFees0"));
		Click(stages, "btnStages0");
		// The server stand-in has Ann accept at once.
		List<FriendVsManager.NotiData> notices = Singleton<FriendVsManager>.Instance.m_listNoti;
		Assert.True(Host.RunUntil(() => notices.Exists(r => r.type == FriendVsManager.NotiType.FinalReply)));
		Assert.Equal(Ann, notices[0].strFBUserID);
		Assert.Equal(1, notices[0].key_value);
		// The friend waits before the next challenge.
		Assert.True(Child(rows[0], "BtnChallengeOff").activeSelf);
		Assert.False(Child(rows[0], "BtnChallengeOn").activeSelf);
		Assert.False(Singleton<FriendVsManager>.Instance.m_listFriends.Find(r => r.strFBUserID == Ann).IsRequestReady());
	}

	[Fact]
	public void FriendRowShowsScoreAndLastSeenAndAnInviteStartsTheWait()
	{
		UIObjectVsFriendData row = new GameObject("row").AddComponent<UIObjectVsFriendData>();
		long now = Singleton<GlobalData>.Instance.GetServerTime().Ticks;
		FriendVsManager.VsFriendData friend = new FriendVsManager.VsFriendData { strFBUserID = "1", strNickName = "Dan", IsAKFriend = true, WinningChips = -1, iWinCnt = 3, iLoseCnt = 3, LastLoginTicks = now - TimeSpan.FromHours(100).Ticks };
		row.SetData(friend);
		Assert.Equal("Tied", Text(row, "labelWinning"));
		Assert.Equal("3", Text(row, "labelMyScore"));
		Assert.Equal("4 days ago", Text(row, "labelOffline"));

		friend.iWinCnt = 0;
		friend.iLoseCnt = 0;
		friend.LastLoginTicks = now - TimeSpan.FromHours(5.9).Ticks;
		row.UpdateData();
		Assert.Equal("No matches yet", Text(row, "labelWinning"));
		Assert.Equal(string.Empty, Text(row, "labelMyScore"));
		Assert.Equal("5 hours ago", Text(row, "labelOffline"));
		friend.iWinCnt = 2;
		friend.iLoseCnt = 1;
		row.UpdateData();
		Assert.Equal("You are winning", Text(row, "labelWinning"));

		// A friend who does not play gets an invite; once sent it waits.
		row.SetData(new FriendVsManager.VsFriendData { strFBUserID = "900103", strNickName = "Cat" });
		Assert.True(Child(row, "BtnInvite").activeSelf);
		Click(row, "BtnInvite");
		Assert.False(Child(row, "BtnInvite").activeSelf);
		Assert.True(Child(row, "BtnInviteOff").activeSelf);
		Assert.Equal(1, Singleton<MCGoliathManager>.Instance.InvitedFriends);
	}

	[Fact]
	public void InviteFriendsPopupInvitesOneThenAll()
	{
		PanelPopupInviteFriends panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupInviteFriends>("PanelPopupInviteFriends");
		List<UIObjectFriendData> rows = AddRows<UIObjectFriendData>(panel, "wrapContent", 2);
		UIPopupPanelManager.PlayPopup(panel);
		Assert.True(Child(panel, "btnMultiInvite").activeSelf);
		Assert.False(Child(panel, "objLoadingIndicatorRoot").activeSelf);
		Assert.Equal("Cat", Text(rows[0], "labelName"));
		Assert.False(rows[1].gameObject.activeSelf);

		Click(rows[0], "btnInvite");
		Assert.True(Child(rows[0], "objInvited").activeSelf);
		Assert.False(Child(rows[0], "btnInvite").activeSelf);

		Click(panel, "btnMultiInvite");
		Assert.True(Child(panel, "objMultiInvited").activeSelf);
		Assert.Contains("Invitation sent.", UIScreen.Print());

		// The batch invitation is sent once: it stays marked when the popup opens again.
		panel.Out();
		UIPopupPanelManager.PlayPopup(panel);
		Assert.False(Child(panel, "btnMultiInvite").activeSelf);
	}

	[Fact]
	public void FacebookGiftPopupStampsItsShowingAndShowsARefusedAttach()
	{
		PanelPopupFacebookGift panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupFacebookGift>("PanelPopupFacebookGift");
		UIPopupPanelManager.PlayPopup(panel);
		long shown = long.Parse(PlayerPrefs.GetString("faceboook_login_popup"));
		Assert.True(Math.Abs(Singleton<GlobalData>.Instance.GetServerTime().Ticks - shown) < TimeSpan.TicksPerMinute);
		Click(panel, "btnPlayGuest");
		Assert.False(panel.IsIn);

		m_server.On((RmiID)1308, (s, msg) => s.Send((RmiID)1310, new Pack_AttachResult { code = ErrCode.ID_OR_Key_MisMatch }));
		UIPopupPanelManager.PlayPopup(panel);
		Click(panel, "btnLoginFacebook");
		Assert.True(Host.RunUntil(() => UIScreen.Print().Contains("ID_OR_Key_MisMatch")), UIScreen.Print());
		Assert.True(Singleton<PopupUI>.Instance.GetPanel("PanelPopupNetMsg").IsIn);
		Assert.NotEqual("facebook", PlayerPrefs.GetString("platform"));
	}

	private UIObjectSendGift MakeCoinPicker(int rows, out List<UIObjectFriendGiftData> list)
	{
		GameObject go = new GameObject("SendGift");
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		UIObjectSendGift picker = go.AddComponent<UIObjectSendGift>();
		list = AddRows<UIObjectFriendGiftData>(picker, "wrapContentCoins", rows);
		go.SetActive(true);
		return picker;
	}

	[Fact]
	public void CoinPickerSendsToCheckedFriendsAndListsOnlyThoseOffCoolTime()
	{
		SendFriendLists();
		List<UIObjectFriendGiftData> rows;
		UIObjectSendGift picker = MakeCoinPicker(3, out rows);
		picker.Activate(PanelPopupMailBox.SendType.SendCoins);
		Assert.True(picker.IsActivated());
		// The page comes from the server; the mail box then shows it.
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.GetFriendDataInPage(1) != null));
		picker.CheckPageData(1);
		Assert.Equal(new[] { "Ann", "Ben" }, new[] { Text(rows[0], "labelName"), Text(rows[1], "labelName") });
		Assert.False(rows[2].gameObject.activeSelf);
		Assert.True(Child(rows[0], "objChecked").activeSelf);
		Assert.Equal("Deselect All", Text(picker, "labelSelectAll"));

		// Unchecking Ann turns select-all off; only Ben is sent chips.
		Click(rows[0], "btnCheck");
		Assert.Equal("Select All", Text(picker, "labelSelectAll"));
		Assert.True(Child(picker, "btnSend").activeSelf);
		Click(picker, "btnSend");
		Assert.True(Host.RunUntil(() => !Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ben, CommonDefines.ESocialType.GiftChip)));
		Assert.True(Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ann, CommonDefines.ESocialType.GiftChip));
		Assert.True(Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ben, CommonDefines.ESocialType.RequestChip));

		picker.Activate(PanelPopupMailBox.SendType.None);
		Assert.False(picker.IsActivated());
		picker.Activate(PanelPopupMailBox.SendType.SendCoins);
		Assert.Equal("Ann", Text(rows[0], "labelName"));
		Assert.False(rows[1].gameObject.activeSelf);
		Click(picker, "btnSend");
		Assert.True(Host.RunUntil(() => !Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ann, CommonDefines.ESocialType.GiftChip)));

		picker.Activate(PanelPopupMailBox.SendType.None);
		picker.Activate(PanelPopupMailBox.SendType.SendCoins);
		Assert.True(Child(picker, "labelEmptyToSend").activeSelf);
		Assert.Equal("You have sent chips to every friend today.", Text(picker, "labelEmptyToSend"));
		Assert.False(Child(picker, "btnSelectAll").activeSelf);
	}

	[Fact]
	public void CoinPickerWithoutFriendsShowsAMessageAndDeselectAllHidesSend()
	{
		List<UIObjectFriendGiftData> rows;
		UIObjectSendGift picker = MakeCoinPicker(2, out rows);
		picker.Activate(PanelPopupMailBox.SendType.RequestCoins);
		Assert.Contains("No friends yet.", UIScreen.Print());
		Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage").OutNow();

		SendFriendLists();
		picker.Activate(PanelPopupMailBox.SendType.RequestCoins);
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.GetFriendDataInPage(1) != null));
		picker.CheckPageData(1);
		Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coins_Top"), Text(picker, "labelTitle"));
		Assert.True(Child(rows[0], "objChecked").activeSelf);
		// Deselecting all hides the send button.
		Click(picker, "btnSelectAll");
		Assert.False(Child(rows[0], "objChecked").activeSelf);
		Assert.False(Child(picker, "btnSend").activeSelf);
		Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coin_Select_All"), Text(picker, "labelSelectAll"));
	}
}
