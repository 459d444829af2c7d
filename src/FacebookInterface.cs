/*
 * Wraps the Facebook SDK for login, friend lists, invitations, link and feed sharing and app
 * links, as a singleton. Each request stores the caller's delegate in a field for that operation
 * and starts the SDK call. The matching private completion method counts the result as a success
 * when it has no error text and was not cancelled, then invokes every delegate in that field.
 * Subscribers stay attached after a result and leave only through the matching Cancel method or
 * Clear. Manual login, targeted invitations and link sharing tell the network frame to ignore its
 * ping check, and completion methods turn that off again.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookInterface : Singleton<FacebookInterface>
{
    /// <summary>
    /// Login's single result delegate, replaced on each Login call; it receives the token string
    /// and user id, or two empty strings on failure.
    /// </summary>
    private System.Action<string, string> m_callback = null;
    /// <summary>
    /// Multicast delegates: Request methods add to them, Cancel methods remove from them, and
    /// completions invoke them without removing anything.
    /// </summary>
    private System.Action<bool, IGraphResult> m_callbackGetFriendsList = null;
    private System.Action<bool, IAppRequestResult> m_callbackInvitation = null;
    private System.Action<bool, IShareResult> m_callbackShareLink = null;
    private System.Action<bool, IShareResult> m_callbackFeedShare = null;
    private System.Action<bool, IAppLinkResult> m_callbackAppLink = null;
    private System.Action<bool, IGraphResult> m_callbackGetAkFriendsList = null;
    private System.Action<bool, IGraphResult> m_callbackGetSimpleAkFriendsList = null;

    /// <summary>
    /// Used when a friend request asks for count 0; any other count, negative included, goes into
    /// the query unchanged.
    /// </summary>
    private const int MAX_FRIEND_LIMIT = 500;

    /// <summary>
    /// Once the SDK is initialised, a repeat call only logs an app activation.
    /// </summary>
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Static so it can run without creating the singleton; it does nothing if no instance exists,
    /// otherwise it detaches every stored delegate.
    /// </summary>
    public static void Clear()
    {
        if (Singleton<FacebookInterface>.Instance_noneCreate != null)
        {
            Singleton<FacebookInterface>.Instance.m_callback = null;
            Singleton<FacebookInterface>.Instance.m_callbackGetFriendsList = null;
            Singleton<FacebookInterface>.Instance.m_callbackInvitation = null;
            Singleton<FacebookInterface>.Instance.m_callbackShareLink = null;
            Singleton<FacebookInterface>.Instance.m_callbackFeedShare = null;
            Singleton<FacebookInterface>.Instance.m_callbackAppLink = null;
            Singleton<FacebookInterface>.Instance.m_callbackGetAkFriendsList = null;
            Singleton<FacebookInterface>.Instance.m_callbackGetSimpleAkFriendsList = null;
        }
    }

    public void Login(System.Action<string, string> callback = null)
    {
        // Stored before branching, so a manual Login also discards a callback left by an earlier
        // silent login.
        this.m_callback = callback;
        // A null callback means an interactive login: its result goes to OnLoginCallback and then
        // to the server through OnGetInfoCallback. A non-null callback takes the silent path,
        // which reports a token through that callback.
        if (callback == null)
        {
            //logIn 전에 Ping체크 무시하도록 수정.
            if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
            {
                Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(true);
            }
            // 수동 로그인.
            List<string> permissions = new List<string> { "public_profile", "user_friends", "email" };
            FB.LogInWithReadPermissions(permissions, this.OnLoginCallback);
        }
        else
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null || string.IsNullOrEmpty(token.UserId))
            {
                List<string> permissions = new List<string> { "public_profile", "user_friends", "email" };
                FB.LogInWithReadPermissions(permissions, this.OnAuthCallback);
            }
            else
            {
                // Refreshes a token that expires within ten days or has expired; one further from
                // expiry is handed back as is.
                if (token.ExpirationTime <= System.DateTime.UtcNow.AddDays(10))
                {
                    FB.Mobile.RefreshCurrentAccessToken(this.OnRefeshCallback);
                }
                else
                {
                    // The token is valid for more than ten days, so the callback runs at once,
                    // without an SDK round trip.
                    Utility.SafeInvoke<string, string>(callback, token.TokenString, token.UserId);
                }
            }
        }
    }

    private void OnInitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Pauses game time while the SDK's UI hides the game and resumes it when the game is shown
    /// again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    // 인증 받을때 호출됩니다. ( 토큰 만료시 발생 .. )
    private void OnAuthCallback(ILoginResult result)
    {
        // Reports through m_callback either way; callers recognise failure by the two empty
        // strings.
        if (FB.IsLoggedIn)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            Utility.SafeInvoke<string, string>(this.m_callback, token.TokenString, token.UserId);
        }
        else
        {
            Utility.SafeInvoke<string, string>(this.m_callback, string.Empty, string.Empty);
        }
    }

    private void OnRefeshCallback(IAccessTokenRefreshResult result)
    {
        if (FB.IsLoggedIn)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            Utility.SafeInvoke<string, string>(this.m_callback, token.TokenString, token.UserId);
        }
        else
        {
            Utility.SafeInvoke<string, string>(this.m_callback, string.Empty, string.Empty);
        }
    }

    // 수동 로그인시 호출..
    private void OnLoginCallback(ILoginResult result)
    {
        // The ping check is restored whatever the login outcome; a failed or cancelled manual
        // login ends here with nothing further reported.
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
        }

        if (FB.IsLoggedIn)
        {
            // Fetches name and email first, so the server attach happens only after this second
            // Graph call succeeds.
            FB.API("/me?fields=first_name,last_name,email", HttpMethod.GET, this.OnGetInfoCallback);
            if ((null != GCMManager.Instance))
            {
                GCMManager.Instance.IsDeviceTokenIos = false;
            }
        }
    }

    private void OnGetInfoCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token != null && !string.IsNullOrEmpty(token.UserId))
            {
                Dictionary<string, object> dicResult = result.ResultDictionary as Dictionary<string, object>;

                string email = string.Empty;
                if (dicResult.ContainsKey("email"))
                    email = dicResult["email"].ToString();
                Singleton<MCGoliathManager>.Instance.SetUserEmail(email);

                // The session ID is the fallback name when Facebook returns no first name;
                // last_name, or an empty string, fills the fourth argument of the attach request.
                string displayName = Singleton<UserManager>.Instance.LocalUser.playerData.SessionID.ToString();
                if (dicResult.ContainsKey("first_name"))
                {
                    displayName = dicResult["first_name"].ToString();
                }

                string displayImage = string.Empty;
                if (dicResult.ContainsKey("last_name"))
                {
                    displayImage = dicResult["last_name"].ToString();
                }

                Singleton<GameObjectNetworkFrame>.Instance.RequestAttachFacebookVer2(token.UserId, token.TokenString, displayName, displayImage);
            }
        }
    }
    //=========================================================================================================================
    /* public */

    public void RequestInvitation(System.Action<bool> callback_result)
    {
        // Sends a generic invite filtered to friends who are not app users. The result goes only
        // to this call's callback, not to m_callbackInvitation, and the ping check is left
        // unchanged.
        string mmessage = I2.Loc.LocalizationManager.GetTermTranslation("Invite_FacebookMsg");
        FB.AppRequest(mmessage, null, new List<object> { "app_non_users" }, null, null, string.Empty, string.Empty, (result) =>
        {
            bool bresult = string.IsNullOrEmpty(result.Error) && !result.Cancelled;

            Utility.SafeInvoke<bool>(callback_result, bresult);
        });
    }

    public void RequestGetFriends(System.Action<bool, IGraphResult> callback, int count)
    {
        this.m_callbackGetFriendsList += callback;

        if (count == 0)
        {
            count = FacebookInterface.MAX_FRIEND_LIMIT;
        }
        // Queries invitable friends with their names and picture, up to count entries.
        string me_friends = string.Format("/me/invitable_friends?fields=first_name,last_name,picture&limit={0}", count);
        FB.API(me_friends, HttpMethod.GET, this.OnRequestGetFriends);
    }

    public void CancelRequestGetFriends(System.Action<bool, IGraphResult> callback)
    {
        this.m_callbackGetFriendsList -= callback;
    }

    /// <summary>
    /// Each completion reaches every subscriber in the field, including callers of another request
    /// still in flight.
    /// </summary>
    private void OnRequestGetFriends(IGraphResult result)
    {
        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IGraphResult>(this.m_callbackGetFriendsList, rs, result);
    }

    /// <summary>
    /// Invites a single user by id; the list overload below behaves the same way.
    /// </summary>
    public void RequestInvitation(System.Action<bool, IAppRequestResult> callback, string id, string msg)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            //무시설정.
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(true);
        }

        this.m_callbackInvitation += callback;
        List<string> ids = new List<string>();
        ids.Add(id);
        FB.AppRequest(msg, ids, null, null, 0, string.Empty, string.Empty, this.OnRequestInvitation);
    }

    public void RequestInvitation(System.Action<bool, IAppRequestResult> callback, List<string> ids, string msg)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            //무시설정.
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(true);
        }

        this.m_callbackInvitation += callback;
        FB.AppRequest(msg, ids, null, null, 0, string.Empty, string.Empty, this.OnRequestInvitation);
    }

    public void CancelInvitation(System.Action<bool, IAppRequestResult> callback)
    {
        this.m_callbackInvitation -= callback;
    }

    /// <summary>
    /// Restores the ping check that either RequestInvitation overload switched off, then notifies
    /// subscribers.
    /// </summary>
    private void OnRequestInvitation(IAppRequestResult result)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
        }

        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IAppRequestResult>(this.m_callbackInvitation, rs, result);
    }

    public void RequestShareLink(System.Action<bool, IShareResult> callback, System.Uri contentURL, string contentTitle, string contentDescription, System.Uri photoURL)
    {
        //페이스북 로그인을 강제실행시켜 유저가 보유한 FBTokenString이 유효하도록 수정.
        if (string.IsNullOrEmpty(Singleton<UserManager>.Instance_noneCreate.LocalUser.playerData.FBUserID))
        {
            // Without a stored Facebook user id it starts a manual login and returns: no share
            // happens, the callback is not registered and nothing is reported to it.
            Singleton<FacebookInterface>.Instance.Login();
            return;
        }
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            //무시설정.
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(true);
        }

        this.m_callbackShareLink += callback;
        FB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, this.OnRequestShareLink);
    }

    public void CancelShareLink(System.Action<bool, IShareResult> callback)
    {
        this.m_callbackShareLink -= callback;
    }

    private void OnRequestShareLink(IShareResult result)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
        }

        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IShareResult>(this.m_callbackShareLink, rs, result);
    }

    public void RequestFeedShare(System.Action<bool, IShareResult> callback)
    {
        this.m_callbackFeedShare += callback;
        // Opens the feed dialog with every content field empty. This request does not switch off
        // the ping check, though its completion switches it back on.
        FB.FeedShare(string.Empty, null, string.Empty, string.Empty, string.Empty, null, string.Empty, this.OnRequestFeedShare);
    }

    public void CancelFeedShare(System.Action<bool, IShareResult> callback)
    {
        this.m_callbackFeedShare -= callback;
    }

    private void OnRequestFeedShare(IShareResult result)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
        }

        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IShareResult>(this.m_callbackFeedShare, rs, result);
    }

    public void RequestAppLink(System.Action<bool, IAppLinkResult> callback)
    {
        this.m_callbackAppLink += callback;
        // Fetches the app link data; completion follows the same success rule as the other
        // requests.
        FB.GetAppLink(this.OnRequestAppLink);
    }

    public void CancelAppLink(System.Action<bool, IAppLinkResult> callback)
    {
        this.m_callbackAppLink -= callback;
    }

    private void OnRequestAppLink(IAppLinkResult result)
    {
        if (Singleton<GameObjectNetworkFrame>.Instance_noneCreate != null)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
        }

        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IAppLinkResult>(this.m_callbackAppLink, rs, result);
    }

    public void RequestGetAkFriends(System.Action<bool, IGraphResult> callback, int count)
    {
        this.m_callbackGetAkFriendsList += callback;

        if (count == 0)
        {
            count = FacebookInterface.MAX_FRIEND_LIMIT;
        }
        // Friends who also use the app, with first name and a 128x128 picture, up to count
        // entries.
        string me_friends = string.Format("/me/friends?limit={0}&fields=first_name,picture.width(128).height(128)", count);
        FB.API(me_friends, HttpMethod.GET, this.OnRequestGetAkFriends);
    }

    private void OnRequestGetAkFriends(IGraphResult result)
    {
        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IGraphResult>(this.m_callbackGetAkFriendsList, rs, result);
    }

    public void CancelRequestGetAkFriends(System.Action<bool, IGraphResult> callback)
    {
        this.m_callbackGetAkFriendsList -= callback;
    }

    public void RequestSimpleAkFriends(System.Action<bool, IGraphResult> callback, int count)
    {
        this.m_callbackGetSimpleAkFriendsList += callback;

        if (count == 0)
        {
            count = FacebookInterface.MAX_FRIEND_LIMIT;
        }
        string me_friends = string.Format("/me/friends?limit={0}&fields=id,first_name,last_name", count);
        // The same friends query, returning only id, first name and last name.
        FB.API(me_friends, HttpMethod.GET, this.OnRequestSimpleAkFriends);
    }

    private void OnRequestSimpleAkFriends(IGraphResult result)
    {
        bool rs = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
        Utility.SafeInvoke<bool, IGraphResult>(this.m_callbackGetSimpleAkFriendsList, rs, result);
    }

    public void CancelRequestSimpleAkFriends(System.Action<bool, IGraphResult> callback)
    {
        this.m_callbackGetSimpleAkFriendsList -= callback;
    }

}
