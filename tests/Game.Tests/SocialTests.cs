using System;
using System.Collections.Generic;
using Facebook.Unity;
using Nettention.Proud;
using NetworkCommon;
using UnityEngine;
using Xunit;

// Social popups against the server stand-in and the Facebook stand-in. The Facebook
// stand-in's friends: Ann 900101 and Ben 900102 play, Cat 900103 can be invited.
public class SocialTests : TestWorld
{
	private const string Ann = "900101";
	private const string Ben = "900102";

	/// <summary>
	/// Connect must run before Regist, because Regist sends the m_player id and key that Connect
	/// takes from the server.
	/// </summary>
	public SocialTests()
	{
		LoadTables();
		Scenes.MakeRoot();
		// Ann is online with this build; Ben is offline with an older one.
		m_server.SocialPlayers[Ann] = new SocialFriendInfo { strFBUserID = Ann, i64FrontSessionID = 5, strBuildVersion = VersionValues.BuildVersion, i32Revision = int.Parse(VersionValues.ResourceVersion) };
		// Ben has no front session id and a build string unlike VersionValues.BuildVersion, which
		// lets one row test both the offline label and the disabled challenge.
		m_server.SocialPlayers[Ben] = new SocialFriendInfo { strFBUserID = Ben, strBuildVersion = "0.9.0" };
		Connect();
		Regist();
		FB.TestUserId = "900001";
		FB.LogInWithReadPermissions();
	}

	public override void Dispose()
	{
		// FB is reached through static members, so logging out here keeps this login from carrying
		// into the next test's world.
		FB.LogOut();
		base.Dispose();
	}

	// The server learns which Facebook friends play, as the lobby does after login.
	private void SendFriendLists()
	{
		Singleton<FriendVsManager>.Instance.SendFBFriendLists();
		// The count is 2 because only Ann and Ben are known to the server; Cat can only be
		// invited.
		Assert.Equal(2, Singleton<FriendVsManager>.Instance.FriendCount);
		// The first page comes back asynchronously, so the host runs until page 0 exists.
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.GetFriendDataInPage(0) != null));
	}

	// The rows a view holds under its wrap content.
	private static List<T> AddRows<T>(Component owner, string list, int count) where T : Component
	{
		// Each row is an empty GameObject carrying T, hung under the named child so the view finds
		// it as a slot to fill. Child throws if the view has no object of that name.
		List<T> rows = new List<T>();
		for (int i = 0; i < count; i++)
		{
			GameObject row = new GameObject("row" + i);
			// Passing false keeps the local transform, so the row sits at its parent's origin
			// rather than at a world position.
			row.transform.SetParent(Child(owner, list).transform, false);
			rows.Add(row.AddComponent<T>());
		}
		return rows;
	}

	[Fact]
	public void VsFriendPopupListsOnlineFriendFirstAndChallengeSendsTheBattle()
	{
		SendFriendLists();
		PanelPopupVsFriend panel = Panel<PanelPopupVsFriend>("PanelPopupVsFriend");
		List<UIObjectVsFriendData> rows = AddRows<UIObjectVsFriendData>(panel, "wrapContent", 3);
		UIPopupPanelManager.PlayPopup(panel);
		// Waiting for both an id in the first row and the loading object hidden ensures the page
		// has been applied and not just requested.
		Assert.True(Host.RunUntil(() => rows[0].GetID() != null && !Shown(panel, "loading")));

		// Both play: online Ann first, Ben offline with another build cannot be challenged.
		Assert.Equal(Ann, rows[0].GetID());
		Assert.True(Shown(rows[0], "objOnline"));
		Assert.True(Shown(rows[0], "BtnChallengeOn"));
		Assert.Equal(Ben, rows[1].GetID());
		Assert.Equal("Offline", Label(rows[1], "labelOffline"));
		Assert.True(Shown(rows[1], "BtnNotAble"));
		Assert.False(Shown(rows[1], "BtnChallengeOn"));
		// There are three slots for two friends, so the spare slot is deactivated rather than left
		// with old data.
		Assert.False(rows[2].gameObject.activeSelf);

		Click(rows[0], "BtnChallengeOn");
		PanelPopupStageSelect stages = Panel<PanelPopupStageSelect>("PanelPopupStageSelect");
		Assert.True(stages.IsIn);
		Assert.Equal("Challenge Ann: pick a stage", Label(stages, "labelTitle"));
		// The stage select is titled and priced for the friend picked in the row that was clicked.
		Assert.Equal("550", Label(stages, "labelFees0"));
		Click(stages, "btnStages0");
		// The server stand-in has Ann accept at once.
		List<FriendVsManager.NotiData> notices = Singleton<FriendVsManager>.Instance.m_listNoti;
		Assert.True(Host.RunUntil(() => notices.Exists(r => r.type == FriendVsManager.NotiType.FinalReply)));
		Assert.Equal(Ann, notices[0].strFBUserID);
		Assert.Equal(1, notices[0].key_value);
		// The friend waits before the next challenge.
		Assert.True(Shown(rows[0], "BtnChallengeOff"));
		Assert.False(Shown(rows[0], "BtnChallengeOn"));
		// Both the row buttons and IsRequestReady must flip, so one refresh of the row after the
		// reply shows the wait.
		Assert.False(Singleton<FriendVsManager>.Instance.m_listFriends.Find(r => r.strFBUserID == Ann).IsRequestReady());
	}

	[Fact]
	public void FriendRowShowsScoreAndLastSeenAndAnInviteStartsTheWait()
	{
		UIObjectVsFriendData row = new GameObject("row").AddComponent<UIObjectVsFriendData>();
		long now = Singleton<GlobalData>.Instance.GetServerTime().Ticks;
		// The last login is 100 hours ago, which is 4.17 days, and the label shows "4 days ago",
		// so whole days are counted down.
		FriendVsManager.VsFriendData friend = new FriendVsManager.VsFriendData { strFBUserID = "1", strNickName = "Dan", IsAKFriend = true, WinningChips = -1, iWinCnt = 3, iLoseCnt = 3, LastLoginTicks = now - TimeSpan.FromHours(100).Ticks };
		row.SetData(friend);
		Assert.Equal("Tied", Label(row, "labelWinning"));
		Assert.Equal("3", Label(row, "labelMyScore"));
		Assert.Equal("4 days ago", Label(row, "labelOffline"));

		friend.iWinCnt = 0;
		friend.iLoseCnt = 0;
		// 5.9 hours shows as "5 hours ago", so hours are truncated, not rounded.
		friend.LastLoginTicks = now - TimeSpan.FromHours(5.9).Ticks;
		row.UpdateData();
		Assert.Equal("No matches yet", Label(row, "labelWinning"));
		// With no matches played the score label is emptied, not set to zero.
		Assert.Equal(string.Empty, Label(row, "labelMyScore"));
		Assert.Equal("5 hours ago", Label(row, "labelOffline"));
		friend.iWinCnt = 2;
		friend.iLoseCnt = 1;
		row.UpdateData();
		Assert.Equal("You are winning", Label(row, "labelWinning"));

		// A friend who does not play gets an invite; once sent it waits.
		row.SetData(new FriendVsManager.VsFriendData { strFBUserID = "900103", strNickName = "Cat" });
		// A friend with no wins, losses or AK flag is shown with the invite button and without the
		// score group.
		Assert.True(Shown(row, "BtnInvite"));
		Assert.False(Shown(row, "goScore"));
		Click(row, "BtnInvite");
		Assert.False(Shown(row, "BtnInvite"));
		Assert.True(Shown(row, "BtnInviteOff"));
		// The invite is counted by MCGoliathManager, and this test checks that the total reaches
		// one.
		Assert.Equal(1, Singleton<MCGoliathManager>.Instance.InvitedFriends);
	}

	[Fact]
	public void VsFriendPopupPutsFriendsToAskNowFirstAndDropsAPageComingAfterClose()
	{
		// Abe plays another build, Dan was challenged a moment ago, Cat can be invited; Ann and Ben
		// come from Facebook.
		List<FriendVsManager.VsFriendData> friends = Singleton<FriendVsManager>.Instance.m_listFriends;
		friends.Add(new FriendVsManager.VsFriendData { strFBUserID = "1", strNickName = "Abe", IsAKFriend = true, IsEqualBuildVersion = false });
		friends.Add(new FriendVsManager.VsFriendData { strFBUserID = "2", strNickName = "Dan", IsAKFriend = true, RequstResetTick = long.MaxValue });
		friends.Add(new FriendVsManager.VsFriendData { strFBUserID = "900103", strNickName = "Cat" });
		PanelPopupVsFriend panel = Open<PanelPopupVsFriend>("PanelPopupVsFriend");
		// Opening the popup sorts the shared list in place: the two Facebook players first, then
		// Cat who can be invited, then Abe on another build, and Dan, whose reset tick is
		// long.MaxValue, last.
		Assert.Equal(new[] { "Ann", "Ben", "Cat", "Abe", "Dan" }, friends.ConvertAll(f => f.strNickName));

		// The popup closes while its next Facebook page downloads.
		panel.OutNow();
		// The paging URL is set after the first close, so only the reopened popup starts this
		// download.
		string page = m_server.HttpUrl + "me/invitable_friends?after=2";
		Singleton<FriendVsManager>.Instance.strFriendsPaging = page;
		UIPopupPanelManager.PlayPopup(panel);
		// Closing again before the download ends means the reply arrives to a closed popup.
		panel.OutNow();
		bool done = false;
		MonoSingleton<WWWManager>.Instance.LoadWWWAsync(page, d => done = true);
		Assert.True(Host.RunUntil(() => done));
		// Loading the same page to completion lets the late reply land, and the list stays empty,
		// so closing clears the friends and a page coming after it adds none.
		Assert.Empty(friends);
	}

	[Fact]
	public void FeedShareAndAppLinkTellTheirCallers()
	{
		bool shared = false, linked = false;
		Singleton<FacebookInterface>.Instance.RequestFeedShare((ok, result) => shared = ok);
		Singleton<FacebookInterface>.Instance.RequestAppLink((ok, result) => linked = ok);
		Assert.True(shared);
		Assert.True(linked);
	}

	[Fact]
	public void InviteFriendsPopupInvitesOneThenAll()
	{
		PanelPopupInviteFriends panel = Panel<PanelPopupInviteFriends>("PanelPopupInviteFriends");
		List<UIObjectFriendData> rows = AddRows<UIObjectFriendData>(panel, "wrapContent", 2);
		UIPopupPanelManager.PlayPopup(panel);
		Assert.True(Shown(panel, "btnMultiInvite"));
		Assert.False(Shown(panel, "objLoadingIndicatorRoot"));
		Assert.Equal("Cat", Label(rows[0], "labelName"));
		// Only Cat can be invited, so the second slot is hidden.
		Assert.False(rows[1].gameObject.activeSelf);

		Click(rows[0], "btnInvite");
		Assert.True(Shown(rows[0], "objInvited"));
		Assert.False(Shown(rows[0], "btnInvite"));

		Click(panel, "btnMultiInvite");
		Assert.True(Shown(panel, "objMultiInvited"));
		// The batch invite both marks the panel and prints its confirmation on screen.
		Assert.Contains("Invitation sent.", UIScreen.Print());

		// The batch invitation is sent once: it stays marked when the popup opens again.
		panel.Out();
		UIPopupPanelManager.PlayPopup(panel);
		// Reopening the popup keeps the batch button hidden, so the sent state outlives the close.
		Assert.False(Shown(panel, "btnMultiInvite"));
	}

	[Fact]
	public void FacebookGiftPopupStampsItsShowingAndShowsARefusedAttach()
	{
		PanelPopupFacebookGift panel = Open<PanelPopupFacebookGift>("PanelPopupFacebookGift");
		// Showing the popup stores the server time in ticks under this PlayerPrefs key, which the
		// next line checks is within a minute of now.
		long shown = long.Parse(PlayerPrefs.GetString("faceboook_login_popup"));
		Assert.True(Math.Abs(Singleton<GlobalData>.Instance.GetServerTime().Ticks - shown) < TimeSpan.TicksPerMinute);
		Click(panel, "btnPlayGuest");
		Assert.False(panel.IsIn);

		// This handler replies to message 1308 with a refused attach result, so the Facebook login
		// button leads to an error instead of an attach.
		m_server.On((RmiID)1308, (s, msg) => s.Send((RmiID)1310, new Pack_AttachResult { code = ErrCode.ID_OR_Key_MisMatch }));
		UIPopupPanelManager.PlayPopup(panel);
		Click(panel, "btnLoginFacebook");
		Assert.True(Host.RunUntil(() => UIScreen.Print().Contains("ID_OR_Key_MisMatch")), UIScreen.Print());
		Assert.True(Singleton<PopupUI>.Instance.GetPanel("PanelPopupNetMsg").IsIn);
		// The refused attach leaves the stored platform unchanged.
		Assert.NotEqual("facebook", PlayerPrefs.GetString("platform"));
	}

	private UIObjectSendGift MakeCoinPicker(int rows, out List<UIObjectFriendGiftData> list)
	{
		GameObject go = new GameObject("SendGift");
		// The object stays inactive while its components and rows are added, so Unity runs their
		// Awake and OnEnable once, at SetActive(true), with the rows already in place.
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
		// The test passes the page to the picker itself, as the mail box does, once the page has
		// arrived.
		picker.CheckPageData(1);
		Assert.Equal(new[] { "Ann", "Ben" }, new[] { Label(rows[0], "labelName"), Label(rows[1], "labelName") });
		Assert.False(rows[2].gameObject.activeSelf);
		// Rows start checked, so the select-all label offers to deselect.
		Assert.True(Shown(rows[0], "objChecked"));
		Assert.Equal("Deselect All", Label(picker, "labelSelectAll"));

		// Unchecking Ann turns select-all off; only Ben is sent chips.
		Click(rows[0], "btnCheck");
		Assert.Equal("Select All", Label(picker, "labelSelectAll"));
		Assert.True(Shown(picker, "btnSend"));
		Click(picker, "btnSend");
		// CheckSocialCoolTime is true while a gift may still be sent. After the send it turns
		// false for Ben only, and his RequestChip state is separate from GiftChip.
		Assert.True(Host.RunUntil(() => !Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ben, CommonDefines.ESocialType.GiftChip)));
		Assert.True(Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ann, CommonDefines.ESocialType.GiftChip));
		Assert.True(Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ben, CommonDefines.ESocialType.RequestChip));

		picker.Activate(PanelPopupMailBox.SendType.None);
		Assert.False(picker.IsActivated());
		// Activating again rebuilds the list from the cool times, so Ben, already gifted, drops
		// out and Ann moves to the first row.
		picker.Activate(PanelPopupMailBox.SendType.SendCoins);
		Assert.Equal("Ann", Label(rows[0], "labelName"));
		Assert.False(rows[1].gameObject.activeSelf);
		Click(picker, "btnSend");
		Assert.True(Host.RunUntil(() => !Singleton<GlobalData>.Instance.CheckSocialCoolTime(Ann, CommonDefines.ESocialType.GiftChip)));

		picker.Activate(PanelPopupMailBox.SendType.None);
		picker.Activate(PanelPopupMailBox.SendType.SendCoins);
		// With every friend on cool time the picker shows the empty message and hides select-all.
		Assert.True(Shown(picker, "labelEmptyToSend"));
		Assert.Equal("You have sent chips to every friend today.", Label(picker, "labelEmptyToSend"));
		Assert.False(Shown(picker, "btnSelectAll"));
	}

	[Fact]
	public void CoinPickerWithoutFriendsShowsAMessageAndDeselectAllHidesSend()
	{
		List<UIObjectFriendGiftData> rows;
		UIObjectSendGift picker = MakeCoinPicker(2, out rows);
		// Before SendFriendLists there are no friends, so activating shows the message popup,
		// which is closed so the later flow isn't blocked by it.
		picker.Activate(PanelPopupMailBox.SendType.RequestCoins);
		Assert.Contains("No friends yet.", UIScreen.Print());
		Singleton<PopupUI>.Instance.GetPanel("PanelPopupMessage").OutNow();

		SendFriendLists();
		picker.Activate(PanelPopupMailBox.SendType.RequestCoins);
		Assert.True(Host.RunUntil(() => Singleton<FriendVsManager>.Instance.GetFriendDataInPage(1) != null));
		picker.CheckPageData(1);
		// The title and label are compared with the localised terms, not literals, so the check
		// holds in any language.
		Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coins_Top"), Label(picker, "labelTitle"));
		Assert.True(Shown(rows[0], "objChecked"));
		// Deselecting all hides the send button.
		Click(picker, "btnSelectAll");
		// Clicking select-all while every row is checked unchecks them all, and with nothing
		// checked the send button hides.
		Assert.False(Shown(rows[0], "objChecked"));
		Assert.False(Shown(picker, "btnSend"));
		Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coin_Select_All"), Label(picker, "labelSelectAll"));
	}
}
