/*
 * Shows a scrolling popup of the player's social friends, built from a friend list in
 * FriendVsManager that several callbacks add to. Opening either requests the IsAKFriend list
 * directly or, when a paging URL is stored, first downloads that page of friends and then makes
 * the same request. After that list arrives, the popup either asks the game server for friend info
 * page by page or draws the list at once. The server reply sorts the list and resets the wrap
 * content, whose item callback binds rows, downloads and caches portrait textures, and asks for
 * the next page as scrolling goes further. Closing cancels pending friend requests, clears the
 * shared friend data and destroys cached textures.
 */
using UnityEngine;
using System;
using NetworkCommon;
using System.Collections.Generic;
using System.Linq;
using Nettention.Proud;
using TableHeader;
using Facebook.Unity;

public class PanelPopupVsFriend : UINetPopupPanel
{
    [SerializeField]
    private GameObject btnClose;
    [SerializeField]
	private CustomUIWrapContent wrapContent;
    [SerializeField]
    private GameObject loading;
    [SerializeField]
	private UIScrollBar scrollBar;
    [SerializeField]
    private GameObject btnInviteAll;
    [SerializeField]
    private UILabel labelInviteAll;

    /// <summary>
    /// Maps a friend's user ID to the row object bound to that friend; OnUpdateItem removes an
    /// entry when its row is recycled, so download results redraw only rows found here.
    /// </summary>
    private Dictionary<string, UIObjectVsFriendData> m_dicData = new Dictionary<string, UIObjectVsFriendData>();
    /// <summary>
    /// Caches downloaded portrait textures by image URL so recycled rows reuse them; Clear destroys
    /// each one when the popup closes.
    /// </summary>
    private Dictionary<string, Texture2D> m_dicTexData = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Set while a next-page server request is pending so further scrolling doesn't send another;
    /// the server reply and closing reset it.
    /// </summary>
    private bool IsRequestFriendNextPage = false;
    /// <summary>
    /// Indices into the shared friend list whose duration timer starts after a successful
    /// multi-invite.
    /// </summary>
    private List<int> _InviteIndexList = new List<int>();

	protected override void OnAwake()
	{
		base.OnAwake();
        
        // Rows are filled on demand: the wrap content calls OnUpdateItem for each row it shows or
        // recycles.
        wrapContent.onInitializeItem = new CustomUIWrapContent.OnInitializeItem(OnUpdateItem);
		UIEventListener.Get(btnClose).onClick = OnClickBtn;
        UIEventListener.Get(btnInviteAll).onClick = OnClickBtn;
        // The config value is a reward key; if the reward table has no entry for it, the
        // invite-all label keeps its default text.
        int _InviteRewardKey = Singleton<TableManager>.Instance.GetConfigValue<int>("RewardForFacebookInvite");
        TableHeader_Reward _InviteReward = TableManager.GetData<TableHeader_Reward>(TableManager.TableType.Reward, _InviteRewardKey);
        if(_InviteReward != null)
        {
            labelInviteAll.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("FriendInviteRewardFooterDesc02"), _InviteReward.Chip);
        }
    }

    private void UpdateFriendInfo()
    {        
        // Online friends come first, sorted by nickname. Among offline friends, one with a
        // matching build version that is ready to request comes before one whose build differs or
        // who waits. Otherwise app friends come before non-app friends, and names break ties.
        Singleton<FriendVsManager>.Instance.m_listFriends.Sort((FriendVsManager.VsFriendData left, FriendVsManager.VsFriendData right) => {
            if (!left.IsOnline && !right.IsOnline)
            {
                if (left.IsEqualBuildVersion && left.IsRequestReady() && !(right.IsEqualBuildVersion && right.IsRequestReady()))
                {
                    return -1;
                }
                else if (right.IsEqualBuildVersion && right.IsRequestReady() && !(left.IsEqualBuildVersion && left.IsRequestReady()))
                {
                    return 1;
                }
                else if (!left.IsAKFriend && !right.IsAKFriend || left.IsAKFriend && right.IsAKFriend)
                {
                    return left.strNickName.CompareTo(right.strNickName);
                }
                else
                {
                    // Comparing right to left puts true first: left true and right false gives
                    // false.CompareTo(true) = -1, so left sorts ahead.
                    return right.IsAKFriend.CompareTo(left.IsAKFriend);
                }
            }
            else if (left.IsOnline && right.IsOnline)
            {
                return left.strNickName.CompareTo(right.strNickName);
            }
            else
            {
                // Same reversal: the online friend gets -1 or 1 so it sorts ahead of the offline
                // one.
                return right.IsOnline.CompareTo(left.IsOnline);
            }
		});

		// Resetting with the count makes the wrap content redraw every row from the sorted list.
		wrapContent.ResetContents(Singleton<FriendVsManager>.Instance.m_listFriends.Count);
    }

    protected override void OnOut()
    {
        // Pending friend requests are cancelled and paging progress reset before Clear empties the
        // shared list and cached textures.
        base.OnOut();
        this.IsRequestFriendNextPage = false;
        Singleton<FriendVsManager>.Instance.ResetFriendsPage();
        Singleton<FacebookInterface>.Instance.CancelRequestGetFriends(OnCallbackFriendsList);
        Singleton<FacebookInterface>.Instance.CancelRequestGetAkFriends(OnCallbackAkFriendsList);

        this.Clear();
        this.loading.SetActive(false);
    }

	protected override void OnIn(bool isFirstCall)
	{
        base.OnIn(isFirstCall);

        // The list starts with no rows while loading shows; rows appear once UpdateFriendInfo sets
        // a count.
        wrapContent.ResetContents(0);
        this.loading.SetActive(true);
        this.btnInviteAll.SetActive(true);
        // An empty paging URL means there is no stored page, so only the IsAKFriend list is
        // fetched; otherwise the stored URL is downloaded first and OnCallbackPaging continues to
        // the same request.
        if (Singleton<FriendVsManager>.Instance.strFriendsPaging == string.Empty)
        {
            RequestGetAkFriends();
        }
        else
        {
            MonoSingleton<WWWManager>.Instance.LoadWWWAsync(Singleton<FriendVsManager>.Instance.strFriendsPaging, OnCallbackPaging);
        }
	}
    protected override void OnEventEscape()
    {
        base.OnEventEscape();
        OnClickBtn(btnClose);
    }

    private void OnClickBtn(GameObject obj)
    {
        if (obj == this.btnClose)
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
            Out();
        }
        else if (obj == this.btnInviteAll)
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
            // Invite-all passes an empty callback, so its result changes nothing in this panel.
            Singleton<FacebookInterface>.Instance.RequestInvitation((bool success) => { });
            
        }
    }

    private void OnClickInvite(List<string> ids)
    {
        // Nothing is sent for a null or empty ID list or a missing localized message.
        if (ids == null || ids.Count == 0)
        {
            return;
        }

        string text = I2.Loc.LocalizationManager.GetTermTranslation("Invite_FacebookMsg");
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Singleton<FacebookInterface>.Instance.RequestInvitation(OnCallbackMultiInvite, ids, text);
    }

    #region WEB
    private void OnCallbackMultiInvite(bool success, IAppRequestResult result)
    {
        // Only on success: each recipient ID goes to the server with an empty nickname, each
        // friend at a stored index gets its timer set and its row refreshed, the invite count is
        // reported, a message shows and invite-all is hidden.
        if (success)
        {
            List<NetworkCommon.InviteSocialFriendInfo> linfo = new List<InviteSocialFriendInfo>();
            var idenum = result.To.GetEnumerator();
            while (idenum.MoveNext())
            {
                NetworkCommon.InviteSocialFriendInfo info = new InviteSocialFriendInfo();
                info.strFriendFBID = idenum.Current;
                info.strFriendNickName = string.Empty;
                linfo.Add(info);
            }

            Singleton<GameObjectNetworkFrame>.Instance.RequestInviteSocialFriendReq(linfo);

            for (int i = 0; i < _InviteIndexList.Count; ++i)
            {
                int index = _InviteIndexList[i];

                // Each stored index must still be within the shared list when this runs.
                Singleton<FriendVsManager>.Instance.m_listFriends[index].SetDurationTime();
                // callback is set by OnUpdateItem to the bound row's UpdateData and set to null
                // when that row is recycled.
                Utility.SafeInvoke(Singleton<FriendVsManager>.Instance.m_listFriends[index].callback);
            }

            Singleton<MCGoliathManager>.Instance.EventInviteFriend(_InviteIndexList.Count);

            PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
            popup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_InviteSuccessInfo"));
            UIPopupPanelManager.PlayPopup(popup);

            this.btnInviteAll.SetActive(false);
        }

        // The callback is unregistered after failure as well as success.
        Singleton<FacebookInterface>.Instance.CancelInvitation(OnCallbackMultiInvite);
    }

    private void RequestGetFriends()
    {
        // Page size comes from the InviteFriendsListCnt config value.
        int size = Singleton<TableManager>.Instance.GetConfigValue<int>("InviteFriendsListCnt");
        Singleton<FacebookInterface>.Instance.RequestGetFriends(OnCallbackFriendsList, size); 
    }
    private void OnCallbackFriendsList(bool success, IGraphResult result)
    {
        if (success)
        {
            Dictionary<string, object> dic = (Dictionary<string, object>)result.ResultDictionary;

            if (dic.ContainsKey("data"))
            {
                List<object> dicData = dic["data"] as List<object>;
                for (int i = 0, size = dicData.Count; i < size; ++i)
                {
                    Dictionary<string, object> data = dicData[i] as Dictionary<string, object>;
                    // Each entry is expected to hold id, first_name and a nested picture.data.url.
                    Dictionary<string, object> picture = (data["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;

                    FriendVsManager.VsFriendData info = new FriendVsManager.VsFriendData();
                    info.strFBUserID    = data["id"] as string;
                    info.imgUrl         = picture["url"] as string;
                    info.strNickName    = data["first_name"] as string;
                    info.IsAKFriend = false;
                    Singleton<FriendVsManager>.Instance.m_listFriends.Add(info);
                }
            }

            if (dic.ContainsKey("paging"))
            {
                Dictionary<string, object> paging = dic["paging"] as Dictionary<string, object>;
                object next;

                // A next URL is stored for the following page; without one an empty string is
                // stored, which OnIn treats as nothing to resume.
                if (paging.TryGetValue("next", out next))
                {
                    Singleton<FriendVsManager>.Instance.strFriendsPaging = next.ToString();
                }
                else
                {
                    Singleton<FriendVsManager>.Instance.strFriendsPaging = string.Empty;
                }

            }

        }
        Singleton<FacebookInterface>.Instance.CancelRequestGetFriends(OnCallbackFriendsList);
        // Whether or not the page arrived, the IsAKFriend list is requested next.
        RequestGetAkFriends();

    }

    private void OnCallbackPaging(WWWManager.WWWObject data)
    {
        // Closing the popup resets the paging URL; a download it no longer waits for is dropped.
        if (data.path != Singleton<FriendVsManager>.Instance.strFriendsPaging)
        {
            return;
        }
        // A failed download or empty body skips parsing but still continues to the IsAKFriend
        // request.
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
            if (!string.IsNullOrEmpty(data.www.text))
            {
                // MiniJSON yields nested Dictionary<string, object> and List<object> values, the
                // shapes the casts below expect.
                Dictionary<string, object> dic = Facebook.MiniJSON.Json.Deserialize(data.www.text) as Dictionary<string, object>;
                if (dic.ContainsKey("data"))
                {
                    List<object> dicData = dic["data"] as List<object>;
                    for (int i = 0, size = dicData.Count; i < size; ++i)
                    {
                        Dictionary<string, object> entry = dicData[i] as Dictionary<string, object>;
                        Dictionary<string, object> picture = (entry["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;

                        FriendVsManager.VsFriendData info = new FriendVsManager.VsFriendData();
                        info.strFBUserID = entry["id"] as string;
                        info.imgUrl = picture["url"] as string;
                        info.strNickName = entry["first_name"] as string;
                        info.IsAKFriend = false;
                        Singleton<FriendVsManager>.Instance.m_listFriends.Add(info);
                    }
                }
                if (dic.ContainsKey("paging"))
                {
                    Dictionary<string, object> paging = dic["paging"] as Dictionary<string, object>;
                    object next;

                    if (paging.TryGetValue("next", out next))
                    {
                        Singleton<FriendVsManager>.Instance.strFriendsPaging = next.ToString();
                    }
                    else
                    {
                        Singleton<FriendVsManager>.Instance.strFriendsPaging = string.Empty;
                    }

                }
            }
        }
        RequestGetAkFriends();
    }

    private void RequestGetAkFriends()
    {
        // Size comes from FriendsListMaxCnt, not the InviteFriendsListCnt used by
        // RequestGetFriends.
        int size = Singleton<TableManager>.Instance.GetConfigValue<int>("FriendsListMaxCnt");
        Singleton<FacebookInterface>.Instance.RequestGetAkFriends(OnCallbackAkFriendsList, size);
    }

    private void OnCallbackAkFriendsList(bool success, IGraphResult result)
    {
        if (success)
        {
            Dictionary<string, object> dic = (Dictionary<string, object>)result.ResultDictionary;

            if (dic.ContainsKey("data"))
            {
                List<object> dicData = dic["data"] as List<object>;
                for (int i = 0, size = dicData.Count; i < size; ++i)
                {
                    Dictionary<string, object> data = dicData[i] as Dictionary<string, object>;
                    Dictionary<string, object> picture = (data["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;

                    FriendVsManager.VsFriendData info = new FriendVsManager.VsFriendData();
                    info.strFBUserID = data["id"] as string;
                    info.imgUrl = picture["url"] as string;
                    info.strNickName = data["first_name"] as string;
                    // These entries are flagged IsAKFriend, which the sort uses to rank offline
                    // app friends ahead.
                    info.IsAKFriend = true;
                    Singleton<FriendVsManager>.Instance.m_listFriends.Add(info);
                }
            }

        }

        Singleton<FacebookInterface>.Instance.CancelRequestGetAkFriends(OnCallbackAkFriendsList);

        // When FriendCount is above zero the list waits for the server's page reply before it is
        // drawn; otherwise a non-empty list is drawn at once and an empty one shows a no-friends
        // message.
        if (Singleton<FriendVsManager>.Instance.FriendCount > 0)
        {
            this.RequestFriendsInfoInPage();
        }
        else if (Singleton<FriendVsManager>.Instance.m_listFriends.Count > 0)
        {
            this.loading.SetActive(false);
            this.UpdateFriendInfo();
        }
        else
        {
            this.loading.SetActive(false);

            PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
            popup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListNoFriend"), null);
            UIPopupPanelManager.PlayPopup(popup);
        }

    }

    private void RequestFriendsInfoInPage()
    {
        this.loading.SetActive(true);

        // The page number is narrowed to short for the packet; the reply arrives in
        // OnRequestSocialFriendInfoInPage.
        Singleton<GameObjectNetworkFrame>.Instance.RequestFriendsInfoInPage((short)Singleton<FriendVsManager>.Instance.CurFriendsPage);
    }
    #endregion
    #region UI	
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        int friendsInfoCount = Singleton<FriendVsManager>.Instance.m_listFriends.Count;
        if (friendsInfoCount == 0)
        {
            return;
        }

        // realIndex can be negative when the wrap content scrolls before its start, so it is
        // folded into 0..count-1. With 5 friends, -7 gives 7 % 5 = 2, then (5 - 2) % 5 = 3; -5
        // gives 0, then 5 % 5 = 0.
        int index = 0;
        if (realIndex < 0)
        {
            index = (-realIndex) % friendsInfoCount;
            index = (friendsInfoCount - index) % friendsInfoCount;
        }
        else
        {
            index = realIndex % friendsInfoCount;
        }

        UIObjectVsFriendData data = go.GetComponent<UIObjectVsFriendData>();
        if (data == null)
        {
            return;
        }

        // A recycled row may still be registered under the friend it showed before; only when the
        // entry points at this same row is it removed and that friend's callback cleared, so a
        // friend now bound to another row keeps its link.
        string _prev_id = data.GetID();
        if (!string.IsNullOrEmpty(_prev_id) && m_dicData.ContainsKey(_prev_id) && m_dicData[_prev_id] == data)
        {
            m_dicData.Remove(_prev_id);

            var _friend = Singleton<FriendVsManager>.Instance.m_listFriends.Find((r) =>{ return r.strFBUserID == _prev_id; });
            if (_friend != null)
                _friend.callback = null;
        }

        FriendVsManager.VsFriendData _info = Singleton<FriendVsManager>.Instance.m_listFriends[index];

        // A friend already bound to a row keeps that binding, so with duplicate IDs only the first
        // row registered gets updates.
        if (!m_dicData.ContainsKey(_info.strFBUserID))
        {
            _info.callback = data.UpdateData;
            m_dicData.Add(_info.strFBUserID, data);
        }

        // Textures come from the URL cache if present; otherwise a download starts unless
        // WWWManager already holds one for that URL, and OnCallbackDownload fills every friend
        // sharing it.
        if (_info.tex == null)
        {
            if (m_dicTexData.ContainsKey(_info.imgUrl))
            {
                _info.tex = m_dicTexData[_info.imgUrl];
            }
            else if (!string.IsNullOrEmpty(_info.imgUrl) && !MonoSingleton<WWWManager>.Instance.IsExist(_info.imgUrl))
                MonoSingleton<WWWManager>.Instance.LoadWWWAsync(_info.imgUrl, OnCallbackDownload);
        }

        data.SetData(_info);

        // Pages are counted as 20 rows: with CurFriendsPage 2 and MaxPage 4, showing realIndex 40
        // or higher sets page 3 and requests it, and the pending flag blocks repeats until the
        // reply.
        if (Singleton<FriendVsManager>.Instance.MaxPage > Singleton<FriendVsManager>.Instance.CurFriendsPage
            && IsRequestFriendNextPage == false
            && Singleton<FriendVsManager>.Instance.CurFriendsPage * 20 <= realIndex)
        {
            loading.SetActive(true);
            IsRequestFriendNextPage = true;

            Singleton<FriendVsManager>.Instance.SetFriendsPage(Singleton<FriendVsManager>.Instance.CurFriendsPage + 1);
            RequestFriendsInfoInPage();
        }

	}

    private void OnCallbackDownload(WWWManager.WWWObject data)
    {
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
            // The first texture stored for a URL stays; later ones for it aren't added.
            if (!m_dicTexData.ContainsKey(data.path))
            {
                m_dicTexData.Add(data.path, data.www.texture);
            }

            // Only friends still without a texture are filled, and only those bound to a row are
            // redrawn.
            List<FriendVsManager.VsFriendData> temp = Singleton<FriendVsManager>.Instance.m_listFriends
                        .FindAll(r => r.imgUrl == data.path && r.tex == null);

            for (int i = 0, size = temp.Count; i < size; ++i)
            {
                temp[i].tex = data.www.texture;

                if (this.m_dicData.ContainsKey(temp[i].strFBUserID))
                {
                    this.m_dicData[temp[i].strFBUserID].UpdateData();
                }
            }
        }
        else
        {
            // A failed download is cleared from WWWManager, so IsExist won't block a new download
            // the next time that row is shown.
            MonoSingleton<WWWManager>.Instance.Clear(data.path);
        }
        
    }
    #endregion
    private void Clear()
    {
        // Clears invite indices, the shared friend data and each bound row, then destroys every
        // cached texture.
        this._InviteIndexList.Clear();
        Singleton<FriendVsManager>.Instance.ClearFriendsData();

        foreach (var item in m_dicData)
        {
            item.Value.Clear();
        }

        this.m_dicData.Clear();

        foreach (var itemData in m_dicTexData)
        {
            UnityEngine.Object.Destroy(itemData.Value);
        }

        m_dicTexData.Clear();
    }

    [ProtocolMethod(app.PID._C2S_REP_FRIENDS_INFO_IN_PAGE, eMethodSequence.Second)]
    private void OnRequestSocialFriendInfoInPage(Pack_SocialFriendInfoInPage packet)
    {
        // Runs when the server returns friend info for a page; the pending flag and loading are
        // reset whatever the result.
        this.IsRequestFriendNextPage = false;
        this.loading.SetActive(false);
        if (packet.eErrCode == ErrCode.Success)
        {
            // The reply's page number replaces the local one before SyncAllFriendData; only page 1
            // or lower sorts and resets rows, so later pages update data without re-sorting.
            Singleton<FriendVsManager>.Instance.SetFriendsPage(packet.i16PageNum);
            Singleton<FriendVsManager>.Instance.SyncAllFriendData();
            if (packet.i16PageNum <= 1)
                this.UpdateFriendInfo();
        }
        else
        {
            // The failed next page goes back, so scrolling asks for it again.
            if (Singleton<FriendVsManager>.Instance.CurFriendsPage > 1)
                Singleton<FriendVsManager>.Instance.SetFriendsPage(Singleton<FriendVsManager>.Instance.CurFriendsPage - 1);
            // On failure a non-empty list is still drawn so friends loaded so far appear.
            if( Singleton<FriendVsManager>.Instance.m_listFriends.Count > 0)
                this.UpdateFriendInfo();
        }
    }
}
