/*
 * Adds an offerwall button to the reward center panel and drives one Tapjoy placement for it. When
 * the panel comes in during network play, it subscribes to Tapjoy's static connect and placement
 * events. If Tapjoy is already connected it creates the placement; otherwise it asks the server
 * for its group, and OnServerGroupResult connects Tapjoy. A click blocks touches, stops music and
 * extends ping checks, then shows ready content or requests it. A request with no content, a
 * failed request and a dismissed offerwall all undo those steps through
 * HandlePlacementContentDismiss. A privacy-policy update result can re-run the click or show a
 * Unity video ad.
 */
using UnityEngine;
using TapjoyUnity;
using I2.Loc;

public class PanelPopupRewardCenterOfferwall : PanelPopupRewardCenter {
    /// <summary>
    /// The only button this panel wires to OnClickBtn.
    /// </summary>
    [SerializeField]
    private GameObject btnOfferwall;

    /// <summary>
    /// Stays null until it is created in OnIn (when Tapjoy is already connected) or in
    /// HandleTapjoyConnectSuccess; the null checks keep it to one instance per panel.
    /// </summary>
    private TJPlacement offerwallPlacement;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Assigning rather than adding replaces any earlier onClick delegate on this object.
        UIEventListener.Get(btnOfferwall).onClick = OnClickBtn;
    }

    protected override void OnIn(bool isFirstCall)
    {   // 화면 나올 때
        base.OnIn(isFirstCall);

        // Outside network play nothing is subscribed, and OnOut's removals then do nothing, since
        // removing an absent handler from a C# event is a no-op.
        if (Singleton<GlobalData>.Instance.IsNetPlay())
        {
            // These events are static, so each handler added here must be removed in OnOut or it
            // would keep firing after the panel is hidden and be added twice on the next OnIn.
            Tapjoy.OnConnectSuccess += HandleTapjoyConnectSuccess;
            Tapjoy.OnConnectFailure += HandleTapjoyConnectFailure;

            if (!Tapjoy.IsConnected)
            {
                // The reply arrives in OnServerGroupResult, which is what calls Tapjoy.Connect.
                Singleton<GameObjectNetworkFrame>.Instance.RequestServerGroup();
            }
            else
            {
                if (offerwallPlacement == null)
                    offerwallPlacement = TJPlacement.CreatePlacement(TapjoyManager.Instance.TJPlacementName);
            }

            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;

            TJPlacement.OnContentReady += HandlePlacementContentReady;
            TJPlacement.OnContentShow += HandlePlacementContentShow;
            TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

            TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;
        }
    }

    protected override void OnFocus()
    {
        base.OnFocus();
    }

    protected override void OnOut()
    {
        base.OnOut();

        Tapjoy.OnConnectSuccess -= HandleTapjoyConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleTapjoyConnectFailure;

        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;

        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;

        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
    }

    protected override void OnEventEscape()
    {
        base.OnEventEscape();
    }

    private void OnClickBtn(GameObject btn)
    {
        if (btn == btnOfferwall)
        {
            // On this path the offerwall is not opened here; OnPrivacyPolicyUpdateResult opens it
            // after the popup's result comes back.
            if(Singleton<GlobalData>.Instance.ShowTargerAdPopup() == true)
            {
                var panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                panel.SetPopupContext("offerwall");
                // 팝업 팝
                UIPopupPanelManager.PlayPopup(panel);
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);

                // If Tapjoy is not connected or the placement does not exist yet, the click only
                // plays the button sound.
                if (Tapjoy.IsConnected && offerwallPlacement != null)
                {
                    MonoSingleton<SoundManager>.Instance.StopBGM();
                    // The manual touch block stays until the content is dismissed or a request
                    // fails or returns no content.
                    Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.MANUAL);

                    // Turned on here and turned off again in HandlePlacementContentDismiss.
                    Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(true);

                    // All three checks must pass to show the cached content at once; otherwise a
                    // fresh request is made.
                    if (offerwallPlacement.IsContentAvailable() && offerwallPlacement.IsContentReady()
                        && offerwallPlacement.GetName() == TapjoyManager.Instance.TJPlacementName)
                    {
                        Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyClickOfferwall();
                        offerwallPlacement.ShowContent();
                    }
                    else
                    {
                        // The answer comes back through HandlePlacementRequestSuccess or
                        // HandlePlacementRequestFailure, which show the content or undo the click
                        // steps.
                        offerwallPlacement.RequestContent();
                    }
                }
            }
        }
    }

    #region Offerwall
    private void HandleTapjoyConnectSuccess()
    {
        // The user ID is set before the placement is created, so requests made from this point
        // carry it.
        Tapjoy.SetUserID(Singleton<UserManager>.Instance.LocalUser.ID.ToString());
        if (offerwallPlacement == null)
            offerwallPlacement = TJPlacement.CreatePlacement(TapjoyManager.Instance.TJPlacementName);
    }

    private void HandleTapjoyConnectFailure()
    {
        // Every failure starts another connect attempt with the same key; no attempt count is
        // kept.
        Tapjoy.Connect(TapjoyManager.Instance.TJSDKKey);
    }

    private void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            // Content is shown only for the placement name held by TapjoyManager.
            if (placement.GetName() == TapjoyManager.Instance.TJPlacementName)
            {
                Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyClickOfferwall();

                placement.ShowContent();
            }
        }
        else
        {
            // No content means nothing will be dismissed later, so the click steps are undone
            // here instead.
            HandlePlacementContentDismiss(placement);
        }
    }

    private void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        // Shows an OK message built from the two localized terms.
        PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
        panel.SetData(CommonDefines.MessageType.OK,
            LocalizationManager.GetTermTranslation("Popup_VideoAd_Canceled_Title"),
            LocalizationManager.GetTermTranslation("Popup_VideoAd_Canceled_NoAd"),
            null);
        UIPopupPanelManager.PlayPopup(panel);
        // Nothing will be dismissed after a failure either.
        HandlePlacementContentDismiss(placement);
    }

    private void HandlePlacementContentReady(TJPlacement placement)
    {

    }

    private void HandlePlacementContentShow(TJPlacement placement)
    {

    }

    private void HandlePlacementContentDismiss(TJPlacement placement)
    {
        // Reverses the click steps: it plays the lobby music, releases the manual touch block and
        // turns the ping extension off.
        MonoSingleton<SoundManager>.Instance.PlayBGM(AttachedSoundData.BGM_LOBBY);

        Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.MANUAL);

        Singleton<GameObjectNetworkFrame>.Instance.RequestNotifyExtendCheckPingTime(false);
    }

    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        // The request is completed without anything being granted in this handler.
        request.Completed();
    }

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        // The reward request is completed the same way, without any item or quantity being applied
        // here.
        request.Completed();
    }
    #endregion


    #region Network recv
    /// <summary>
    /// The attribute registers this method as the handler for the OnServerGroupResult reply.
    /// </summary>
    [NetworkCommon.ProtocolMethod(NetworkCommon.RmiId.OnServerGroupResult, NetworkCommon.eMethodSequence.Third)]
    void OnServerGroupResult(NetworkCommon.Pack_String packet)
    {
        // Without a TapjoyManager there is no SDK key, so no connection is attempted.
        if (TapjoyManager.Instance == null)
            return;

        // Consent is set from a fixed literal, and the GDPR flag is true only when privacy_policy
        // equals 2; both calls come before Connect.
        Tapjoy.SetUserConsent("BOEFEAyOEFEAyAHABDENAI4AAAB9vABAASA");
        Tapjoy.SubjectToGDPR(Singleton<GlobalData>.Instance.privacy_policy == 2 ? true : false);
        Tapjoy.Connect(TapjoyManager.Instance.TJSDKKey);
    }

    [NetworkCommon.ProtocolMethod(NetworkCommon.RmiId.OnPeriodRewardResult, NetworkCommon.eMethodSequence.Third)]
    protected override void OnPeriodRewardResult(NetworkCommon.Pack_PeriodResult packet)
    {
        // Only passes to the base class; the attribute registers this override for the period
        // reward reply.
        base.OnPeriodRewardResult(packet);
    }

    [NetworkCommon.ProtocolMethod(NetworkCommon.RmiId.OnPrivacyPolicyUpdateResult, NetworkCommon.eMethodSequence.Third)]
    private void OnPrivacyPolicyUpdateResult(NetworkCommon.Pack_PrivacyPolicyUpdateResult packet)
    {
        // Only success continues; any other result code is ignored.
        if(packet.code == NetworkCommon.ErrCode.Success)
        {
            // Offerwall context: this is the value set when the targeted-ad popup was opened from
            // OnClickBtn.
            if(Singleton<GlobalData>.Instance.show_policy_type == GlobalData.ShowPolicyType.Offerwall)  // 팝업
            {
                if(Singleton<GlobalData>.Instance.privacy_policy == 2) // 팝업 종료하면 동의한 상태
                {
                    OnClickBtn(btnOfferwall);
                }
                else  // 팝업 종료하면 비동의 상태
                {
                    // CommonConfig ConsentTargetedVideoAdOfferWallAfterNo 
                    int option = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo").Value1);
                    // A config value of 1 opens the offerwall anyway; any other value shows the
                    // refusal message.
                    if (option == 1)
                    {
                        OnClickBtn(btnOfferwall);
                    }
                    else
                    {
                        // The message is built from the localized term formatted with a null
                        // argument and shown through PlayTopPopup.
                        PanelPopupMessage panelPopupMessage = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                        panelPopupMessage.SetData(CommonDefines.MessageType.OK,
                            string.Format(LocalizationManager.GetTermTranslation("ConsentTargetedVideoAdOfferWallNo"), (object)null));
                        UIPopupPanelManager.PlayTopPopup(panelPopupMessage, 2);
                    }
                }
            }
            else if(Singleton<GlobalData>.Instance.show_policy_type == GlobalData.ShowPolicyType.Ad)  // 팝업
            {
                // Same choice as the offerwall branch, but it shows a Unity video ad instead of
                // the offerwall.
                if (Singleton<GlobalData>.Instance.privacy_policy == 2) // 팝업 종료하면 동의한 상태
                {
                    UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.Video);
                }
                else  // 팝업 종료하면 비동의 상태
                {
                    // Reads the same config entry as the offerwall branch, so one setting governs
                    // both paths.
                    int option = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo").Value1);
                    if (option == 1)
                    {
                        UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.Video);
                    }
                    else
                    {
                        PanelPopupMessage panelPopupMessage = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                        panelPopupMessage.SetData(CommonDefines.MessageType.OK,
                            string.Format(LocalizationManager.GetTermTranslation("ConsentTargetedVideoAdOfferWallNo"), (object)null));
                        UIPopupPanelManager.PlayTopPopup(panelPopupMessage, 2);
                    }
                }
            }

        }
    }
    #endregion
}
