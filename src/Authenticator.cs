/*
 * Drives client login from the server list through to a game session. RequestServerInfos downloads
 * a comma-separated server list, OnWWWCallback picks one version server that matches the build,
 * and that server checks versions, supplies resource URLs and authorizes the player. OnAuth then
 * connects to the game server it names, and RegistFrontServer registers there. Each network step
 * continues in a callback or in a handler tagged with ProtocolMethod for the matching RmiID, so
 * the steps must run in this order. Values stored along the way feed later packets, and Clear
 * resets them together with the reconnect flag and the ping loop.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Interface.Event;
using Nettention.Proud;
using NetworkCommon;

public class Authenticator : MonoSingleton<Authenticator>, IMessageListener
{
    /// <summary>
    /// Created in OnAwake with this instance as its owner.
    /// </summary>
    public MessageListener Listener { get; private set; }

    /// <summary>
    /// Set from the auth reply and sent as the guid in the front-server registration; Clear resets
    /// it to empty.
    /// </summary>
    public string IntantGUIDKey { get; private set; }
    public string GUIDKey { get; private set; }
    /// <summary>
    /// Comes from the auth reply and is sent again in RegistFrontServer.
    /// </summary>
    public int DatabaseID { get; private set; }
    public string BuildVersion { get; private set; }
    public string ResourceVersion { get; private set; }

    /// <summary>
    /// Checked when the list download fails; it is reset to 0 on each new request and on each
    /// failure it handles.
    /// </summary>
    int m_check_count = 0;
    /// <summary>
    /// URL of the current list request, kept so that a failed download's cache entry can be
    /// cleared.
    /// </summary>
    string m_serverurl = string.Empty;

    /// <summary>
    /// Set once the alternative list URL has been tried, so a failure falls back to it at most once
    /// until Clear.
    /// </summary>
    bool m_used_alternative_info = false;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        // Keeps the object, and with it the login chain and the ping coroutine, alive across scene
        // loads.
        DontDestroyOnLoad(this);
        Listener = new MessageListener(this);

        BuildVersion = string.Empty;
        ResourceVersion = string.Empty;
        IntantGUIDKey = string.Empty;

        m_check_count = 0;
        m_serverurl = string.Empty;

        m_used_alternative_info = false;

        Singleton<FacebookInterface>.Instance.Init();
    }

    /// <summary>
    /// DisconnectNotify sets this so OnNetEvent skips error handling for a disconnect; only Clear
    /// sets it back to false.
    /// </summary>
    public bool DoNotReconnect { get; private set; }
    public void DisconnectNotify()
    {
        DoNotReconnect = true;
    }

    public void StopPing()
    {
        StopCoroutine("SendPing");
    }

    public void Clear()
    {
        DoNotReconnect = false;
        // Stopping by name matches the name-based StartCoroutine in ConnectPing.
        StopCoroutine("SendPing");

        BuildVersion = string.Empty;
        ResourceVersion = string.Empty;
        IntantGUIDKey = string.Empty;

        m_check_count = 0;
        m_serverurl = string.Empty;

        m_used_alternative_info = false;

        // Detaches OnNetEvent only when Instance_noneCreate reports an existing session manager.
        if (MonoSingleton<SessionManager>.Instance_noneCreate != null)
        {
            MonoSingleton<SessionManager>.Instance.NetworkEvent = null;
        }
    }

    /// <summary>
    /// Starts the login chain: it resets the failure counter and loads the list asynchronously, and
    /// OnWWWCallback receives the result.
    /// </summary>
    public void RequestServerInfos(string url)
    {
        m_serverurl = url;
        m_check_count = 0;

        MonoSingleton<WWWManager>.Instance.LoadWWWAsync(url, OnWWWCallback);
    }

    /// <summary>
    /// On success, parses entries of the form version:ip:port and connects to one of them; on
    /// failure, retries once through the alternative URL or shows the offline popup.
    /// </summary>
    void OnWWWCallback(WWWManager.WWWObject data)
    {
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
            List<ConInfo> connInfos = new List<ConInfo>();
            // Only the major and minor parts of the build version are compared; the third part of
            // each entry is used to rank candidates.
            string[] buildVersions = VersionValues.BuildVersion.Split('.');
            int majorVersion = System.Convert.ToInt32(buildVersions[0]);
            int minorVersion = System.Convert.ToInt32(buildVersions[1]);
            // The body is decoded as UTF-16 (Encoding.Unicode) before it is split on commas.
            string[] entries = System.Text.Encoding.Unicode.GetString(data.www.bytes).Split(',');
            for (int i = 0; i < entries.Length; ++i)
            {
                string[] fields = entries[i].Split(':');
                // Entries with fewer than three colon-separated fields are skipped.
                if (fields.Count() < 3)
                    continue;

                string[] versions = fields[0].Split('.');
                // Example: with build 1.4, entries 1.4.7, 1.4.9 and 1.3.9 keep only the first two,
                // and 1.3.9 is skipped here.
                if (System.Convert.ToInt32(versions[0]) != majorVersion || System.Convert.ToInt32(versions[1]) != minorVersion)
                    continue;

                ConInfo info = new ConInfo();
                info.version = fields[0];
                info.minerversion = System.Convert.ToInt32(versions[2]);
                info.ip = fields[1];
                info.port = System.Convert.ToInt32(fields[2]);
                connInfos.Add(info);
            }

            var listBuf = connInfos.AsEnumerable();

            //이중에도 제일 높은 사람한테 보내준
            List<int> runningVersions = new List<int>(listBuf.Select(p => p.minerversion));
            // Keeps the entries with the highest third version part; in the example only the 1.4.9
            // entries remain. With no entries the predicate never runs, so Max is never called on
            // an empty list.
            var listCandidate = connInfos.Where(p => p.minerversion == runningVersions.Max());

            if (listCandidate.Count() > 0)
            {
                listBuf = listCandidate;
            }

            // The list is empty when no entry matched the build's major and minor version; the
            // offline popup then shows unless GlobalData already flags it.
            if (listBuf.Count() <= 0)
            {
                if (!Singleton<GlobalData>.Instance.show_offlinepopup)
                {
                    PanelPopupOfflineMode panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupOfflineMode>("PanelPopupOfflineMode");
                    UIPopupPanelManager.PlayPopup(panel);
                    panel.SetHiddenLabel("...");
                }
            }
            else
            {
                List<ConInfo> cds = listBuf.ToList();
                System.Random rand = new System.Random();

                // Random.Next() is never negative, so the modulo gives an index from 0 to Count-1
                // and spreads clients over the servers that share the top version.
                ConInfo connInfo = cds[rand.Next() % cds.Count()];

                ConnectToVersionServer(connInfo.ip, System.Convert.ToUInt16(connInfo.port));
            }
        }
        else
        {
            if (m_check_count < 0)
            {
                ++m_check_count;
            }
            else
            {
                // Drops the cached result for the failed URL and resets the counter before any
                // retry.
                MonoSingleton<WWWManager>.Instance.Clear(m_serverurl);
                m_check_count = 0;

                bool is_offline = true;
                if (!m_used_alternative_info)
                {
                    string alter_url = UrlData.VServerAlternativeURL();
                    if (!string.IsNullOrEmpty(alter_url))
                    {
                        is_offline = false;
                        m_used_alternative_info = true;

                        // Repeats the whole request with the alternative URL; the flag is already
                        // set, so a second failure goes to the offline popup.
                        RequestServerInfos(alter_url);
                    }
                }

                if (is_offline)
                {
                    if (!Singleton<GlobalData>.Instance.show_offlinepopup)
                    {
                        PanelPopupOfflineMode panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupOfflineMode>("PanelPopupOfflineMode");
                        UIPopupPanelManager.PlayPopup(panel);
                        panel.SetHiddenLabel("....");
                    }
                }
            }
        }
    }

    void ConnectToVersionServer(string ip, ushort port)
    {
        // From here on, network state changes go to OnNetEvent until Clear removes it.
        MonoSingleton<SessionManager>.Instance.NetworkEvent = OnNetEvent;

        // OnConnectVersionServer runs on success and OnConnectFail runs on failure.
        MonoSingleton<SessionManager>.Instance.ConnectVersionServer(ip, port, OnConnectVersionServer, OnConnectFail);
    }

    void OnConnectVersionServer()
    {
        // Sends the local bundle and resource versions; the reply arrives in OnVersionResult.
        Pack_CheckVersion packet = new Pack_CheckVersion();
        packet.buildVersion = Singleton<VersionManager>.Instance.GetBundleVersion();
        packet.resourceVersion = Singleton<VersionManager>.Instance.GetResourceVersion();

        MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_ReqToVersionServer_CheckVersion, packet);
    }

    void OnConnectGameServer()
    {
        RegistFrontServer();
    }

    void OnConnectFail(Nettention.Proud.ErrorInfo info)
    {
        if (!Singleton<GlobalData>.Instance.show_offlinepopup)
        {
            PanelPopupOfflineMode panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupOfflineMode>("PanelPopupOfflineMode");
            UIPopupPanelManager.PlayPopup(panel);
            panel.SetHiddenLabel(".....");
        }
    }

    public System.EventHandler<NetErrorEventArgs> ChekVersionEvent;

    /// <summary>
    /// Tagged for the check-version RmiID. On success, the server's resource and asset URLs go to
    /// VersionManager, with OnResLoadCompleted as the continuation.
    /// </summary>
    [ProtocolMethod(RmiID.RmiID_ToClient_ReqToVersionServer_CheckVersion, eMethodSequence.First)]
    private void OnVersionResult(Pack_VersionResult packet)
    {
        if (packet.errCode == ErrCode.Success)
        {
            Singleton<VersionManager>.Instance.LoadResourceData(packet.resUrl, packet.assetUrl, OnResLoadCompleted);
        }
        else
        {
            BasePhase.ProcessError("Version Error", packet.errCode.ToString());
        }
    }

    void OnResLoadCompleted(bool is_success)
    {
        if (is_success)
        {
            // Without a Facebook login, authorization is requested at once; otherwise the Facebook
            // login runs first, with RequestAuth as its callback.
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                RequestAuth();
            }
            else
            {
                Singleton<FriendVsManager>.Instance.Initiailize();
                Singleton<FacebookInterface>.Instance.Login(RequestAuth);
            }
        }
        else
        {
            BasePhase.ProcessError("Resource Error", "Error Load Resource");
        }
    }

    void RequestAuth(string fbKey = "", string fbNick = "")
    {
        Pack_Authorization packet = new Pack_Authorization();
        // The stored id and key are empty on first run; OnAuth saves them after a successful
        // authorization.
        packet.id = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID, string.Empty);
        packet.key = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerKey, string.Empty);

        AimController.SetSensitivity();
        packet.platformType = CommonDefines.MarketType();
        packet.language = Application.systemLanguage.ToString();

        MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_VersionServer_Auth, packet);
    }

    /// <summary>
    /// Reply to RequestAuth. The keys and database id are stored, and ChekVersionEvent fires,
    /// before the code is checked, so listeners see every result code.
    /// </summary>
    [ProtocolMethod(RmiID.RmiID_ToClient_VersionServer_Auth, eMethodSequence.First)]
    private void OnAuth(Pack_Authorization_Result packet)
    {
        IntantGUIDKey = packet.instantGUIDKey;
        GUIDKey = packet.key;
        DatabaseID = packet.databaseID;

        if (ChekVersionEvent != null)
            ChekVersionEvent(this, new NetErrorEventArgs { Error = packet.code, ErrorString = string.Empty });

        if (packet.code == ErrCode.Success)
        {
            Singleton<LocalData>.Instance.SaveString(LocalData.DataType.PlayerID, packet.id);
            Singleton<LocalData>.Instance.SaveString(LocalData.DataType.PlayerKey, packet.key);

            // Connects to the game server address from the reply; OnConnectGameServer then calls
            // RegistFrontServer.
            MonoSingleton<SessionManager>.Instance.ConnectGameServer(packet.ip, System.Convert.ToUInt16(packet.port), OnConnectGameServer, OnConnectFail);
        }
        else
        {
            string str_title = I2.Loc.LocalizationManager.GetTermTranslation("Archeryking");
            string str_reason = string.Empty;
            // Invalid credentials and unlisted codes end in ProcessError, and an unlisted code
            // adds its name after an underscore to the reconnect message. An unmatched version
            // opens the update page and a duplicate login opens a quit popup, and both return
            // early.
            switch (packet.code)
            {
                case ErrCode.ID_OR_Key_MisMatch:
                    str_reason = I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_InvalidUser");
                    break;
                case ErrCode.NotFound_Matched_Version_GameServer:
                    str_reason = I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_UpdateNeeded");
                    BasePhase.ToUpdateLandingPage(str_title, str_reason);
                    return;
                case ErrCode.AnotherUser_Auth_TryLater:
                    BasePhase.PopupQuit(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Noti_LoginOverlappedTitle"), I2.Loc.LocalizationManager.GetTermTranslation("Network_LoginDuplicated"));
                    return;
                default:
                    str_reason = I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_TryReconnection") + "_" + packet.code.ToString();
                    break;
            }
            BasePhase.ProcessError(str_title, str_reason);
        }
    }

    /// <summary>
    /// Sends the player id, guid, database id and versions to the game server; the reply arrives in
    /// OnRegistResult.
    /// </summary>
    public void RegistFrontServer()
    {
        Pack_FrontServerRegist packet = new Pack_FrontServerRegist();
        packet.playerID = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.PlayerID, string.Empty);
        packet.guid = IntantGUIDKey;
        packet.databaseID = DatabaseID;
        packet.buildVersion = Singleton<VersionManager>.Instance.GetBundleVersion();
        packet.resVersion = Singleton<VersionManager>.Instance.GetResourceVersion();

        MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_FrontServerRegist, packet);
    }

    [ProtocolMethod(RmiID.RmiID_ToClient_FrontServerRegist, eMethodSequence.First)]
    private void OnRegistResult(Pack_FrontServerRegistResult packet)
    {
        if (packet.code == ErrCode.Success)
        {
            // packet.ticks is read as DateTime ticks (100-nanosecond units since 0001-01-01) and
            // used to set the server time difference.
            System.DateTime serverTime = new System.DateTime(packet.ticks);
            Singleton<GlobalData>.Instance.SetTimeDiff(serverTime);
            Singleton<FriendVsManager>.Instance.SendFBFriendLists();
        }
        else
        {
            string title_reason = I2.Loc.LocalizationManager.GetTermTranslation("Archeryking");
            string str_reason = I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_TryReconnection") + "_" + packet.code.ToString();
            BasePhase.ProcessError(title_reason, str_reason);
        }
    }


    /// <summary>
    /// Marks the session connected and restarts the ping loop; the initial call also builds the
    /// equipment list and requests the PvP user count.
    /// </summary>
    public void ConnectPing(bool is_initial)
    {
        PlayerPrefs.SetString("already_login", "true");

        MonoSingleton<SessionManager>.Instance.SetSessionState(SessionManager.eSessionState.Connected);

        // Stopping first keeps a single ping loop running when ConnectPing is called again.
        StopCoroutine("SendPing");
        StartCoroutine("SendPing");

        if (is_initial)
        {
            Singleton<UserManager>.Instance.LocalUser.playerData.MakeEquipGameList(Singleton<UserManager>.Instance.LocalUser.Items);
            Singleton<GameObjectNetworkFrame>.Instance.RequestPvPUserCount();
        }
    }

    /// <summary>
    /// Sends one ping at once and then one every 10 seconds; the loop ends once IsConnected is
    /// false at the check.
    /// </summary>
    IEnumerator SendPing()
    {
        MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_Network_ConnectionPingPong);
        while (MonoSingleton<SessionManager>.Instance.IsConnected())
        {
            yield return new WaitForSeconds(10f);
            MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_Network_ConnectionPingPong);
        }
    }

    /// <summary>
    /// Answers a server ping request with the same ping-pong message that SendPing uses.
    /// </summary>
    [ProtocolMethod(RmiID.RmiID_ToClient_Network_ConnectionPingRequest, eMethodSequence.First)]
    private void PongRequest()
    {
        MonoSingleton<SessionManager>.Instance.SendMessage(RmiID.RmiID_ToClient_Network_ConnectionPingPong);
    }

    /// <summary>
    /// Every state change goes to EventManager first. A disconnect triggers ProcessNetError only
    /// while DoNotReconnect is false, and Offline and Online switch the popup network indicators.
    /// </summary>
    void OnNetEvent(object sender, NetworkStateEventArgs arg)
    {
        EventManager.ExecuteEvent_NetEvent(arg);
        if (arg.NetState == NetworkState.Disconnected)
        {
            if (!DoNotReconnect)
            {
                BasePhase.ProcessNetError(arg.NetState);
            }
        }
        else if (arg.NetState == NetworkState.Offline)
        {
            Singleton<PopupUI>.Instance.NetworkOffline(true);
        }
        else if (arg.NetState == NetworkState.Online)
        {
            Singleton<PopupUI>.Instance.NetworkOnline(true);
        }
    }

    /// <summary>
    /// Carries the auth result code to ChekVersionEvent handlers; OnAuth leaves ErrorString empty.
    /// </summary>
    public class NetErrorEventArgs : System.EventArgs
    {
        public ErrCode Error { get; set; }

        public string ErrorString { get; set; }
    }

    /// <summary>
    /// One parsed server-list entry; minerversion holds the third part of the version string.
    /// </summary>
    class ConInfo
    {
        public string version { get; set; }
        public string ip { get; set; }
        public int port { get; set; }
        public int minerversion { get; set; }
    }
}
