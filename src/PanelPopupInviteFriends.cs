/*
 * Lists the player's Facebook friends in a wrapping scroll view and sends game invitations, either
 * one at a time or as a batch. Opening the popup requests the friend list; its callback fills and
 * sorts m_listFriends and sizes the view. Each row refresh maps a list entry onto a reused row
 * object and starts profile picture downloads, whose textures are cached by URL. Rows call back
 * through a static callback that OnIn sets and OnOut clears; OnOut also cancels pending requests
 * and destroys downloaded textures.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using I2.Loc;

public class PanelPopupInviteFriends : UIPopupPanel
{
	#region UNITY_IN_INSPECTOR
	[SerializeField]
	CustomUIWrapContent wrapContent;

	[SerializeField]
	GameObject btnClose;

    [SerializeField]
    GameObject btnMultiInvite;
    [SerializeField]
    GameObject objMultiInvited;
    [SerializeField]
    GameObject objLoadingIndicatorRoot;
    #endregion
    /// <summary>
    /// ID of the friend whose single invite is pending; while it is non-empty, further single
    /// invites are blocked.
    /// </summary>
    string        m_inviteID;
    List<FriendData>   m_listFriends = new List<FriendData>();
    /// <summary>
    /// Set once the batch invite is sent. ClearData doesn't reset it, so it carries over when the
    /// popup reopens; only a failed batch clears it.
    /// </summary>
    bool          b_multiInvite;

    /// <summary>
    /// Maps a friend ID to the row object currently showing it, so callbacks can refresh just that
    /// row.
    /// </summary>
    Dictionary<string, UIObjectFriendData> m_dicData = new Dictionary<string, UIObjectFriendData>();
    /// <summary>
    /// Downloaded profile textures keyed by image URL, shared by friends that have the same URL.
    /// </summary>
    Dictionary<string, Texture2D> m_dicTexData = new Dictionary<string, Texture2D>();

    // Use this for initialization
    void Awake()
    {
        wrapContent.onInitializeItem = OnUpdateItem;
        UIEventListener.Get(btnClose).onClick = OnClickBtn;
        UIEventListener.Get(btnMultiInvite).onClick = OnClickBtn;
    }

    protected override void OnOut()
    {
        ClearData();

        // Pending Facebook callbacks are cancelled, so results arriving after closing don't reach
        // this panel's cleared data.
        Singleton<FacebookInterface>.Instance.CancelRequestGetFriends(OnCallbackFriendsList);
        Singleton<FacebookInterface>.Instance.CancelInvitation(OnCallbackInvite);
        UIObjectFriendData.SetCallback(null);

        base.OnOut();
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);
        UIObjectFriendData.SetCallback(OnClickInvite);
        wrapContent.ResetContents();
        // The loading indicator stays up until the friend list callback hides it, on success or
        // failure.
        objLoadingIndicatorRoot.SetActive(true);
        Singleton<FacebookInterface>.Instance.RequestGetFriends(OnCallbackFriendsList, Singleton<TableManager>.Instance.GetConfigValue<int>("InviteFriendsListCnt"));

        // Shows either the batch button or the already-invited marker, depending on whether a
        // batch went out.
        btnMultiInvite.SetActive(!b_multiInvite);
        objMultiInvited.SetActive(b_multiInvite);
    }

    protected override void OnEventEscape()
    {
        base.OnEventEscape();
        // Escape always closes the popup, as the close button does.
        OnClickBtn(btnClose);
    }

    void ClearData()
    {
        // Frees every friend's download entry and texture before dropping the list, then clears
        // the row bindings and the texture cache.
        for (int i = 0, size = m_listFriends.Count; i < size; ++i)
        {
            MonoSingleton<WWWManager>.Instance.Clear(m_listFriends[i].img_url);
            m_listFriends[i].Clear();
        }
        m_listFriends.Clear();

        var e = m_dicData.GetEnumerator();
        while(e.MoveNext())
        {
            e.Current.Value.Clear();
        }
        m_dicData.Clear();

        var tex_e = m_dicTexData.GetEnumerator();
        while (tex_e.MoveNext())
        {
            Destroy(tex_e.Current.Value);
        }
        m_dicTexData.Clear();

        m_inviteID = string.Empty;
    }
    
    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        int count = m_listFriends.Count;
        if (count == 0)
        {
            return;
        }

        int idx = 0;
        // Maps the wrap view's unbounded index into the list. For example, with 5 friends,
        // realIndex 12 gives 2, realIndex -7 gives (5 - 2) % 5 = 3, and -5 gives 0.
        if (realIndex < 0)
        {
            idx = (-realIndex) % count;
            idx = (count - idx) % count;
        }
        else
        {
            idx = realIndex % count;
        }

        var script = go.GetComponent<UIObjectFriendData>();
        string oldID = script.GetID();
        // The reused row's old binding is dropped only when that ID still points to this row, so
        // another row's mapping isn't removed.
        if (!string.IsNullOrEmpty(oldID) && m_dicData.ContainsKey(oldID) && m_dicData[oldID] == script)
        {
            m_dicData.Remove(oldID);
        }

        var data = m_listFriends[idx];
        // If another row already holds this ID, the existing mapping is kept.
        if (!m_dicData.ContainsKey(data.id))
        {
            m_dicData.Add(data.id, script);
        }

        // A texture is taken from the cache if present; otherwise a download starts only for a
        // non-empty URL not already in the download manager.
        if(data.tex == null)
        {
            if (m_dicTexData.ContainsKey(data.img_url))
            {
                data.tex = m_dicTexData[data.img_url];
            }
            else if (!string.IsNullOrEmpty(data.img_url) && !MonoSingleton<WWWManager>.Instance.IsExist(data.img_url))
            {
                MonoSingleton<WWWManager>.Instance.LoadWWWAsync(data.img_url, OnCallbackDownload);
            }
        }
        script.SetData(data);
    }

    private void OnClickBtn(GameObject obj)
    {
        if (obj == btnClose)
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
            Out();
        }
        else if(obj == btnMultiInvite)
        {
            // Runs once; the flag is set before sending, so repeated clicks don't send another
            // batch.
            if (b_multiInvite == false)
            {
                b_multiInvite = true;
                MonoSingleton<SoundManager>.Instance.PlayBtnSE();
                List<string> ids = new List<string>();
                // Takes at most the first 50 friends of the name-sorted list.
                for (int i = 0, size = m_listFriends.Count; i < size; ++i)
                {
                    if (i < 50)
                    {
                        ids.Add(m_listFriends[i].id);
                    }
                    else
                    {
                        break;
                    }
                }

                OnClickInvite(ids);
            }
        }
    }

    void OnClickInvite(string id)
    {
        // Ignores an empty ID, and any click while a single invite is still pending.
        if (string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(m_inviteID))
        {
            return;
        }

        string message = LocalizationManager.GetTermTranslation("Invite_FacebookMsg");
        // Without a translated message, no request is sent and m_inviteID stays empty.
        if(string.IsNullOrEmpty(message))
        {
            return;
        }

        m_inviteID = id;
        Singleton<FacebookInterface>.Instance.RequestInvitation(OnCallbackInvite, id, message);
    }

    void OnClickInvite(List<string> ids)
    {
        if(ids == null || ids.Count == 0)
        {
            return;
        }

        string message = LocalizationManager.GetTermTranslation("Invite_FacebookMsg");
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        Singleton<FacebookInterface>.Instance.RequestInvitation(OnCallbackMultiInvite, ids, message);
    }

    #region CALLBACK
    /// <summary>
    /// On success, the texture is cached by URL and given to every listed friend with that URL and
    /// no texture yet, refreshing each one's row if it is shown. On failure, the download entry for
    /// that path is cleared.
    /// </summary>
    void OnCallbackDownload(WWWManager.WWWObject data)
    {
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
            if (!m_dicTexData.ContainsKey(data.path))
            {
                m_dicTexData.Add(data.path, data.www.texture);
            }

            List<FriendData> find = m_listFriends.FindAll(r => r.img_url == data.path && r.tex == null);
            for (int i = 0, size = find.Count; i < size; ++i)
            {
                find[i].tex = data.www.texture;
                if (m_dicData.ContainsKey(find[i].id))
                {
                    m_dicData[find[i].id].UpdateData();
                }
            }
        }
        else
        {
            MonoSingleton<WWWManager>.Instance.Clear(data.path);
        }
    }

    void OnCallbackFriendsList(bool success, IGraphResult result)
    {
        if (success)
        {
            // Expects Graph API entries with id, first_name and picture.data.url; each one becomes
            // a sendable FriendData.
            Dictionary<string, object> resultData = (Dictionary<string, object>)result.ResultDictionary;
            if (resultData.ContainsKey("data"))
            {
                List<object> friendsList = resultData["data"] as List<object>;
                for(int i = 0, size = friendsList.Count; i < size; ++i)
                {
                    Dictionary<string, object> dic = friendsList[i] as Dictionary<string, object>;
                    Dictionary<string, object> picture = (dic["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;

                    FriendData data = new FriendData();
                    data.id = dic["id"] as string;
                    data.name = dic["first_name"] as string;
                    data.img_url = picture["url"] as string;
                    data.is_sendable = true;
                    m_listFriends.Add(data);
                }
            }
        }

        // Sorting and resizing also run on failure, so the loading indicator is hidden either way;
        // names are compared with string.CompareTo.
        m_listFriends.Sort(delegate (FriendData left, FriendData right) { return left.name.CompareTo(right.name); });
        objLoadingIndicatorRoot.SetActive(false);
        wrapContent.ResetContents(m_listFriends.Count);
        // The callback is unregistered after a single result.
        Singleton<FacebookInterface>.Instance.CancelRequestGetFriends(OnCallbackFriendsList);
    }

    void OnCallbackInvite(bool success, IAppRequestResult result)
    {
        if(success)
        {
            var find = m_listFriends.Find(r => r.id == m_inviteID);
            // A request ID means the invite went out, so the friend is marked unsendable and its
            // row refreshed. Success without one shows an info popup naming the friend, or an
            // empty name if the friend isn't found.
            if(!string.IsNullOrEmpty(result.RequestID))
            {
                if(find != null)
                {
                    find.is_sendable = false;
                }
                if (m_dicData.ContainsKey(m_inviteID))
                {
                    m_dicData[m_inviteID].UpdateData();
                }
            }
            else
            {
                string name = string.Empty;
                if (find != null)
                {
                    name = find.name;
                }
                var pop = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                pop.SetData(CommonDefines.MessageType.OK, string.Format(LocalizationManager.GetTermTranslation("MessageBox_InviteQuiesceInfo"), name));
                UIPopupPanelManager.PlayPopup(pop);
            }
        }
        // Cleared in every case, so the next single invite can start.
        m_inviteID = string.Empty;
        Singleton<FacebookInterface>.Instance.CancelInvitation(OnCallbackInvite);
    }

    void OnCallbackMultiInvite(bool success, IAppRequestResult result)
    {
        if(success)
        {
            // On success, the invited marker replaces the batch button.
            btnMultiInvite.SetActive(!b_multiInvite);
            objMultiInvited.SetActive(b_multiInvite);

            var pop = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
            pop.SetData(CommonDefines.MessageType.OK, LocalizationManager.GetTermTranslation("MessageBox_InviteSuccessInfo"));
            UIPopupPanelManager.PlayPopup(pop);
        }
        else
        {
            // Nothing was sent, so the batch button works again.
            b_multiInvite = false;
        }
        Singleton<FacebookInterface>.Instance.CancelInvitation(OnCallbackMultiInvite);
    }
    #endregion

    #region INNER_CLASS
    /// <summary>
    /// Per-friend row data; tex may be a texture shared through m_dicTexData, and Clear destroys
    /// it.
    /// </summary>
    public class FriendData
    {
        public string id;
        public string name;
        public string img_url;
        public Texture2D tex;
        public bool is_sendable;

        public FriendData()
        {

        }

        public void Clear()
        {
            if(tex != null)
            {
                Destroy(tex);
                tex = null;
            }
        }
    }
    #endregion
}
