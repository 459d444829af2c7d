using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Social friends: the Facebook friends shown in the lists, the server's info on those who play
/// (kept by Facebook id, with the page it came in), and the friend notices waiting to be shown.
/// </summary>
public class FriendVsManager : Singleton<FriendVsManager>
{
	// The server sends friend info 20 to a page.
	public const int FRIENDS_PER_PAGE = 20;

	public enum NotiType
	{
		Login,
		Fight,
		Refusal,
		FinalReply,
	}

	/// <summary>
	/// A friend notice. key_value is the stage of a battle notice.
	/// </summary>
	public class NotiData
	{
		public NotiType type;
		public string strFBUserID;
		public long i64UserID;
		public int key_value;
		public bool flag;
	}

	/// <summary>
	/// Server info on one friend who plays, and the page it came in (0: the full list notice).
	/// </summary>
	public class SocialFriendData
	{
		public NetworkCommon.SocialFriendInfo FriendInfo;
		public short Page;
	}

	/// <summary>
	/// One row of the head-to-head list, filled from the Facebook friend list and then the server.
	/// </summary>
	public class VsFriendData
	{
		public string strFBUserID;
		public string strNickName;
		public string imgUrl;
		public UnityEngine.Texture2D tex;
		public bool IsAKFriend;
		public bool IsOnline;
		public bool IsEqualBuildVersion = true;
		public bool IsEqualRevision = true;
		public int Level;
		public long WinningChips;
		public int iWinCnt;
		public int iLoseCnt;
		public long LastLoginTicks;
		public long RequstResetTick;
		public System.Action callback;

		public bool IsRequestReady()
		{
			return RequstResetTick <= Singleton<GlobalData>.Instance.GetServerTime().Ticks;
		}

		/// <summary>
		/// Starts the wait before this friend can be asked again.
		/// </summary>
		public void SetDurationTime()
		{
			string duration = Singleton<TableManager>.Instance.GetConfigValue<string>("FriendFloatingPopUp_Duration");
			RequstResetTick = Singleton<GlobalData>.Instance.GetServerTime().Ticks + NetworkCommon.StaticUtil.StringToTimeSpan(duration).Ticks;
		}
	}

	public List<VsFriendData> m_listFriends = new List<VsFriendData>();
	// Next page address of the Facebook friend list; empty when there is none.
	public string strFriendsPaging = string.Empty;
	public readonly List<NotiData> m_listNoti = new List<NotiData>();

	private Dictionary<string, SocialFriendData> m_dicAkFriends = new Dictionary<string, SocialFriendData>();
	private Dictionary<string, string> m_dicFBNick = new Dictionary<string, string>();

	// Friends who play, as sent to the server by SendFBFriendLists.
	public int FriendCount { get; private set; }
	public int MaxPage
	{
		get { return (FriendCount + FRIENDS_PER_PAGE - 1) / FRIENDS_PER_PAGE; }
	}
	public int CurFriendsPage { get; private set; } = 1;
	public NetworkCommon.Pack_ChangeFrontServerInfo TargetServerInfo { get; private set; }

	public int OnlineCount
	{
		get
		{
			int count = 0;
			foreach (SocialFriendData data in m_dicAkFriends.Values)
			{
				if (IsOnline(data.FriendInfo))
					count++;
			}
			return count;
		}
	}

	/// <summary>
	/// A new login: everything kept for the previous account goes.
	/// </summary>
	public void Initiailize()
	{
		ClearFriendsData();
		m_dicAkFriends.Clear();
		m_dicFBNick.Clear();
		m_listNoti.Clear();
		FriendCount = 0;
		TargetServerInfo = null;
	}

	public void ClearFriendsData()
	{
		m_listFriends.Clear();
		ResetFriendsPage();
	}

	public void ResetFriendsPage()
	{
		CurFriendsPage = 1;
		strFriendsPaging = string.Empty;
	}

	public void SetFriendsPage(int page)
	{
		CurFriendsPage = page;
	}

	/// <summary>
	/// Tells the server which Facebook friends play, so it sends their info and notices.
	/// </summary>
	public void SendFBFriendLists()
	{
		if (!FB.IsLoggedIn)
			return;

		Singleton<FacebookInterface>.Instance.RequestSimpleAkFriends(OnCallbackSimpleAkFriends, Singleton<TableManager>.Instance.GetConfigValue<int>("FriendsListMaxCnt"));
	}

	private void OnCallbackSimpleAkFriends(bool success, IGraphResult result)
	{
		Singleton<FacebookInterface>.Instance.CancelRequestSimpleAkFriends(OnCallbackSimpleAkFriends);
		if (!success || result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data"))
			return;

		List<string> ids = new List<string>();
		foreach (object item in result.ResultDictionary["data"] as List<object>)
		{
			Dictionary<string, object> data = item as Dictionary<string, object>;
			string id = data["id"] as string;
			if (string.IsNullOrEmpty(id) || ids.Contains(id))
				continue;
			ids.Add(id);
			m_dicFBNick[id] = data.ContainsKey("first_name") ? data["first_name"] as string : string.Empty;
		}
		FriendCount = ids.Count;
		if (ids.Count > 0)
			Singleton<GameObjectNetworkFrame>.Instance.RequestNotifySocialFriends(ids);
	}

	public string GetFriendNick(string fb_id)
	{
		string nick;
		return m_dicFBNick.TryGetValue(fb_id, out nick) ? nick : string.Empty;
	}

	/// <summary>
	/// Keeps the server's info on one friend, replacing what was kept for that Facebook id. Page 0
	/// (the full list notice) keeps the page the friend came in before.
	/// </summary>
	public void UpdateAkFriendList(NetworkCommon.SocialFriendInfo info, short page)
	{
		if (info == null || string.IsNullOrEmpty(info.strFBUserID))
			return;

		SocialFriendData data;
		if (!m_dicAkFriends.TryGetValue(info.strFBUserID, out data))
		{
			data = new SocialFriendData();
			m_dicAkFriends.Add(info.strFBUserID, data);
		}
		data.FriendInfo = info;
		if (page > 0 || data.Page == 0)
			data.Page = page;
	}

	/// <summary>
	/// The friends that came in the given page, in arrival order; null when none has come yet.
	/// </summary>
	public List<SocialFriendData> GetFriendDataInPage(short page)
	{
		List<SocialFriendData> list = null;
		foreach (SocialFriendData data in m_dicAkFriends.Values)
		{
			if (data.Page != page)
				continue;
			if (list == null)
				list = new List<SocialFriendData>();
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// Copies the server's info into the rows of the list and redraws them.
	/// </summary>
	public void SyncAllFriendData()
	{
		for (int i = 0; i < m_listFriends.Count; i++)
		{
			VsFriendData friend = m_listFriends[i];
			SocialFriendData data;
			if (string.IsNullOrEmpty(friend.strFBUserID) || !m_dicAkFriends.TryGetValue(friend.strFBUserID, out data))
				continue;
			NetworkCommon.SocialFriendInfo info = data.FriendInfo;
			friend.IsAKFriend = true;
			friend.IsOnline = IsOnline(info);
			friend.Level = info.i32Level;
			friend.WinningChips = info.i64WinningChips;
			friend.LastLoginTicks = info.i64LastLoginTicks;
			// A battle needs the same build and the same table revision on both sides.
			friend.IsEqualBuildVersion = info.strBuildVersion == VersionValues.BuildVersion;
			friend.IsEqualRevision = info.i32Revision.ToString() == VersionValues.ResourceVersion;
			Utility.SafeInvoke(friend.callback);
		}
	}

	/// <summary>
	/// Challenge a friend: the player picks the stage; the callback gets the friend's id once sent.
	/// </summary>
	public void ShowStageSelectPopup(string fb_id, string nick, System.Action<string> callback)
	{
		PanelPopupStageSelect popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupStageSelect>("PanelPopupStageSelect");
		popup.SetData(fb_id, nick, callback);
		UIPopupPanelManager.PlayPopup(popup);
	}

	public void UpdateFriendRequestTime(string fb_id, long reset_tick)
	{
		VsFriendData friend = m_listFriends.Find(r => r.strFBUserID == fb_id);
		if (friend != null)
			friend.RequstResetTick = reset_tick;
	}

	/// <summary>
	/// The battle requests the server holds for this player; each becomes a notice once.
	/// </summary>
	public void UpdateInfos(List<NetworkCommon.RegistedFriendBattleInfo> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			AddFightEvent(list[i], false);
		}
	}

	public void SetTargetServerInfo(NetworkCommon.Pack_ChangeFrontServerInfo packet)
	{
		TargetServerInfo = packet;
	}

	/// <summary>
	/// A friend came online. One login notice a friend: a new one replaces the old.
	/// </summary>
	public void AddLoginEvent(string fb_id, bool is_show)
	{
		AddNoti(new NotiData { type = NotiType.Login, strFBUserID = fb_id, flag = is_show });
	}

	public void AddFightEvent(NetworkCommon.RegistedFriendBattleInfo info, bool is_new)
	{
		AddNoti(new NotiData { type = NotiType.Fight, strFBUserID = info.strRequesterFBID, i64UserID = info.i64RequesterID, key_value = info.i32StageID, flag = is_new });
	}

	/// <summary>
	/// A battle was refused (by the requester when by_requester); its request notice goes.
	/// </summary>
	public void AddRefusalEvent(string fb_id, bool by_requester)
	{
		m_listNoti.RemoveAll(r => r.type == NotiType.Fight && r.strFBUserID == fb_id);
		AddNoti(new NotiData { type = NotiType.Refusal, strFBUserID = fb_id, flag = by_requester });
	}

	public void AddFinalReplyEvent(long user_id, string fb_id, int stage_id, bool is_accepted)
	{
		AddNoti(new NotiData { type = NotiType.FinalReply, strFBUserID = fb_id, i64UserID = user_id, key_value = stage_id, flag = is_accepted });
	}

	private void AddNoti(NotiData noti)
	{
		m_listNoti.RemoveAll(r => r.type == noti.type && r.strFBUserID == noti.strFBUserID);
		m_listNoti.Add(noti);
	}

	private static bool IsOnline(NetworkCommon.SocialFriendInfo info)
	{
		return info.i64FrontSessionID > 0L;
	}
}
