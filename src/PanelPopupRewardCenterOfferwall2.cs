/*
 * Drives a reward-center popup that offers three things: a timed free-chip claim, a Tapjoy
 * offerwall, and a chain of four video ads that must be watched in order. OnIn redraws everything
 * through SetButton, subscribes to Tapjoy connection and placement events when net play is on, and
 * starts CollectTimer, which polls the cooldowns every half second. OnOut stops the timer and
 * removes every handler. Clicks send requests through GameObjectNetworkFrame, and the replies
 * arrive in the ProtocolMethod handlers at the bottom, which redraw the buttons or open result
 * popups. Opening the offerwall stops music, blocks touch and extends the ping time, and
 * HandlePlacementContentDismiss reverses all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupRewardCenterOfferwall2 : UIPopupPanelAttach
{
    [SerializeField] private GameObject btnClose;
    [SerializeField] private GameObject btnReward;
    [SerializeField] private GameObject btnWait;
    [SerializeField] private GameObject btnOfferwall;
    [SerializeField] private UILabel labelTimer;
    [SerializeField] private UILabel labelRewardChip;
    [SerializeField] private GameObject objRewardEffect;

    /// <summary>
    /// These are parallel arrays indexed by video slot 0 to 3. OnAwake and SetButton index all four
    /// positions without a length check, so each array must hold at least four elements.
    /// </summary>
    [SerializeField] private GameObject[] btnVideo;
    [SerializeField] private GameObject[] btnVideoClear;
    [SerializeField] private GameObject[] btnVideoLock;
    [SerializeField] private UILabel[] labelVideo;
    [SerializeField] private UILabel labelVideoTimer;
    /// <summary>
    /// This flag is set while a refresh of the video-ad sequence is outstanding, so that
    /// CollectTimer sends NotifyRefreshProgressiveVideoADInfo once per reset instead of every half
    /// second. It is cleared in OnIn and when OnNotifyProgressiveVideoADInfo runs.
    /// </summary>
    private bool m_bLoadiing;

    /// <summary>
    /// The placement is created lazily, either in OnIn when Tapjoy is already connected or in
    /// HandleTapjoyConnectSuccess. It stays null until then, and while it is null an offerwall
    /// click only plays the button sound.
    /// </summary>
    private TapjoyUnity.TJPlacement offerwallPlacement;

    #region UIRoot

    protected override void OnAwake()
    {
        base.OnAwake();

        UIEventListener.Get(btnClose).onClick = OnClickBtn;
        UIEventListener.Get(btnReward).onClick = OnClickBtn;
        // The offerwall button is optional. Every other button reference is wired unconditionally
        // and must be assigned in the inspector.
        if (null != btnOfferwall) UIEventListener.Get(btnOfferwall).onClick = OnClickBtn;
        UIEventListener.Get(btnVideo[0]).onClick = OnClickBtn;
        UIEventListener.Get(btnVideo[1]).onClick = OnClickBtn;
        UIEventListener.Get(btnVideo[2]).onClick = OnClickBtn;
        UIEventListener.Get(btnVideo[3]).onClick = OnClickBtn;
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        // The flag is reset on every opening so that a request left unanswered during an earlier
        // opening cannot suppress the next refresh.
        m_bLoadiing = false;

        SetButton();

        // SetButton has just turned this effect on if the free chips were on cooldown. This line
        // hides it again on each opening, so it reappears only when SetButton runs again from the
        // timer or from a server reply.
        objRewardEffect.SetActive(false);

        var script = GetAttachedScript<UIObjectProfile>("ItemBarMain");
        if (null != script) script.SetData(UserManager.Instance.LocalUser);

        // Tapjoy
        if (GlobalData.Instance.IsNetPlay())
        {
            // 텝조이 초기화
            TapjoyUnity.Tapjoy.OnConnectSuccess += HandleTapjoyConnectSuccess;
            TapjoyUnity.Tapjoy.OnConnectFailure += HandleTapjoyConnectFailure;

            // When Tapjoy is not connected, only a server request is sent here. Connect is called
            // later from OnServerGroupResult when S2C_TAPJOY_ALLOW_RESULT arrives, and a
            // successful connection reaches HandleTapjoyConnectSuccess, which creates the
            // placement.
            if (TapjoyUnity.Tapjoy.IsConnected == false)
                GameObjectNetworkFrame.Instance.RequestServerGroup();
            else
            {
                if (null == offerwallPlacement)
                    offerwallPlacement = TapjoyUnity.TJPlacement.CreatePlacement(TapjoyManager.Instance.TJPlacementName);
            }

            // 텝조이 플레이스먼트 이벤트 핸들러 추가
            TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
            TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
            TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

            // 텝조이 가상 상품 이벤트
            TapjoyUnity.TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TapjoyUnity.TJPlacement.OnRewardRequest += HandleOnRewardRequest;
        }
        // The coroutine is started by its string name because Unity's StopCoroutine(string) in
        // OnOut stops only coroutines that were started by name.
        StartCoroutine("CollectTimer");
    }

    protected override void OnFocus()
    {
        base.OnFocus();
    }

    protected override void OnOut()
    {
        base.OnOut();

        // Every handler is removed, even when OnIn skipped subscribing because net play was off.
        // Removing a delegate that is not in an event's list is a no-op in C#.
        StopCoroutine("CollectTimer");

        // 텝조이 이벤트 해제
        TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleTapjoyConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure -= HandleTapjoyConnectFailure;
        TapjoyUnity.TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;

        // 텝조이 가상 상품 이벤트
        TapjoyUnity.TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TapjoyUnity.TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
    }

    protected override void OnEventEscape()
    {
        base.OnEventEscape();
    }

    /// <summary>
    /// Routes every button click. A video branch fires only for the slot whose index equals the
    /// current SequenceID, so clicks on cleared or locked slots match no branch and do nothing.
    /// Each ad path first checks ShowTargerAdPopup; if it returns true, the targeted-ad popup opens
    /// with a context string instead of the ad.
    /// </summary>
    private void OnClickBtn(GameObject btn)
    {
        if (btn == btnClose)
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);

            Out();
        }
        else if (btn == btnReward)
        {
            Singleton<HapticManager>.Instance.Play(HapticManager.Type.Impact_medium);

            // The free-chip reward row is found in two steps. The RewardCenterKey row keyed by the
            // enum's name gives a RewardCenterID, and that ID keys the RewardCenter_New row whose
            // ID is sent. The answer comes back in OnPeriodRewardResult.
            var _keyData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var _rewardCenter = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, _keyData.RewardCenterID);
            GameObjectNetworkFrame.Instance.RequestRecvPeriodReward(_rewardCenter.ID);
        }
        else if (btn == btnOfferwall)
        {
            // 타겟 광고
            if (GlobalData.Instance.ShowTargerAdPopup())
            {
                PanelPopupTargetedAd _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                _popup.SetPopupContext("offerwall");
                UIPopupPanelManager.PlayPopup(_popup);
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);

                // 텝조이 오퍼월
                if (TapjoyUnity.Tapjoy.IsConnected && null != offerwallPlacement)
                {
                    // Music, touch blocking and ping time are all changed before content is shown
                    // or requested. HandlePlacementContentDismiss restores all three, whether
                    // Tapjoy fires a dismiss or one of the request handlers calls it directly.
                    MonoSingleton<SoundManager>.Instance.StopBGM();

                    // 텝조이 창 띄우는 시간 동안 터치 막기
                    Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.MANUAL);

                    // 텝조이 창 띄우는 시간 동안 핑타임 늘리기
                    GameObjectNetworkFrame.Instance.RequestNotifyExtendCheckPingTime(true);

                    // 텝조이 플레이스먼트 컨텐츠가 준비되어 있으면 바로 컨텐츠 보여주기
                    if (offerwallPlacement.IsContentAvailable() && offerwallPlacement.IsContentReady() && offerwallPlacement.GetName() == TapjoyManager.Instance.TJPlacementName)
                    {
                        // Content is shown at once only when it is available, ready, and the
                        // placement name still matches TapjoyManager's. Otherwise RequestContent
                        // is called, and HandlePlacementRequestSuccess shows the content once the
                        // request returns.
                        GameObjectNetworkFrame.Instance.RequestNotifyClickOfferwall();
                        offerwallPlacement.ShowContent();
                    }
                    else
                    {
                        // 컨텐츠가 준비되지 않았으면 컨텐츠 요청
                        offerwallPlacement.RequestContent();
                    }
                }
            }
        }
        else if (btn == btnVideo[0] && GlobalData.Instance.SequenceID() == 0)
        {
            // 타겟 광고
            if (GlobalData.Instance.ShowTargerAdPopup())
            {
                PanelPopupTargetedAd _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                _popup.SetPopupContext("video_ad");
                UIPopupPanelManager.PlayPopup(_popup);
            }
            else
            {
                // The pair carries this popup's GameObject and the slot number counted from 1, so
                // slot 0 sends 1 and slot 3 sends 4.
                UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.SuccessiveVideo, new KeyValuePair<GameObject, int>(this.gameObject, 1));
            }
        }
        else if (btn == btnVideo[1] && GlobalData.Instance.SequenceID() == 1)
        {
            // 타겟 광고
            if (GlobalData.Instance.ShowTargerAdPopup())
            {
                PanelPopupTargetedAd _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                _popup.SetPopupContext("video_ad");
                UIPopupPanelManager.PlayPopup(_popup);
            }
            else
            {
                UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.SuccessiveVideo, new KeyValuePair<GameObject, int>(this.gameObject, 2));
            }
        }
        else if (btn == btnVideo[2] && GlobalData.Instance.SequenceID() == 2)
        {
            // 타겟 광고
            if (GlobalData.Instance.ShowTargerAdPopup())
            {
                PanelPopupTargetedAd _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                _popup.SetPopupContext("video_ad");
                UIPopupPanelManager.PlayPopup(_popup);
            }
            else
            {
                UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.SuccessiveVideo, new KeyValuePair<GameObject, int>(this.gameObject, 3));
            }
        }
        else if (btn == btnVideo[3] && GlobalData.Instance.SequenceID() == 3)
        {
            // 타겟 광고
            if (GlobalData.Instance.ShowTargerAdPopup())
            {
                PanelPopupTargetedAd _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>("PanelPopupTargetedAd");
                _popup.SetPopupContext("video_ad");
                UIPopupPanelManager.PlayPopup(_popup);
            }
            else
            {
                UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.SuccessiveVideo, new KeyValuePair<GameObject, int>(this.gameObject, 4));
            }
        }
    }

    /// <summary>
    /// Rebuilds the popup's whole visible state from PeriodRewardManager, the tables and
    /// SequenceID. It runs on opening, from the timer, and from several server replies, so it first
    /// resets every object it later switches on.
    /// </summary>
    private void SetButton()
    {
        btnReward.SetActive(false);
        btnWait.SetActive(false);

        if (true == PeriodRewardManager.Instance.IsAvailable(PeriodRewardManager.RewardType.FreeChip))
        {
            // The free-chip label fills the localized Freechips_Btn format with the reward's chip
            // count. The amount is resolved through the same key, center and reward chain that
            // OnClickBtn uses.
            btnReward.SetActive(true);
            objRewardEffect.SetActive(false);

            var _keyData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var _rewardCenter = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, _keyData.RewardCenterID);
            var _Reward = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, _rewardCenter.RewardID);

            labelRewardChip.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Freechips_Btn"), _Reward.Chip);
        }
        else
        {
            btnWait.SetActive(true);
            objRewardEffect.SetActive(true);
        }

        // Each of the four slots starts visible, not cleared and not locked. Its label shows the
        // chip amount from ProgressiveVideoAds row i+1 when that amount is positive, and the cash
        // amount otherwise, with group separators: 12000 becomes "12,000" followed by the
        // localized category word and "!".
        for (int i = 0; i < 4; i++)
        {
            btnVideo[i].SetActive(true);
            btnVideoClear[i].SetActive(false);
            btnVideoLock[i].SetActive(false);

            var _tableProgressiveVideoAds = TableManager.GetData<TableHeader.TableHeader_ProgressiveVideoAds>(TableManager.TableType.ProgressiveVideoAds, i + 1);
            var table = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, _tableProgressiveVideoAds.RewardID);

            if (0 < table.Chip)
                labelVideo[i].text = string.Format("{0:#,0}", table.Chip) + " " + I2.Loc.LocalizationManager.GetTermTranslation("CategoryChip") + "!";
            else
                labelVideo[i].text = string.Format("{0:#,0}", table.Cash) + " " + I2.Loc.LocalizationManager.GetTermTranslation("CategoryCash") + "!";
        }

        // SequenceID n counts the watched slots. Slots below n are swapped for their cleared
        // marker, slot n stays playable, and slots above n get a lock. For example, 2 clears slots
        // 0 and 1, leaves slot 2 open and locks slot 3. At 4 every slot is cleared, and any value
        // outside 0 to 4 leaves all slots in the reset state.
        switch (GlobalData.Instance.SequenceID())
        {
            case 0:
                btnVideoLock[1].SetActive(true);
                btnVideoLock[2].SetActive(true);
                btnVideoLock[3].SetActive(true);
                break;
            case 1:
                btnVideo[0].SetActive(false); btnVideoClear[0].SetActive(true);
                btnVideoLock[2].SetActive(true);
                btnVideoLock[3].SetActive(true);
                break;
            case 2:
                btnVideo[0].SetActive(false); btnVideoClear[0].SetActive(true);
                btnVideo[1].SetActive(false); btnVideoClear[1].SetActive(true);
                btnVideoLock[3].SetActive(true);
                break;
            case 3:
                btnVideo[0].SetActive(false); btnVideoClear[0].SetActive(true);
                btnVideo[1].SetActive(false); btnVideoClear[1].SetActive(true);
                btnVideo[2].SetActive(false); btnVideoClear[2].SetActive(true);
                break;
            case 4:
                btnVideo[0].SetActive(false); btnVideoClear[0].SetActive(true);
                btnVideo[1].SetActive(false); btnVideoClear[1].SetActive(true);
                btnVideo[2].SetActive(false); btnVideoClear[2].SetActive(true);
                btnVideo[3].SetActive(false); btnVideoClear[3].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Restores the BGM volume to 1 when a clip is loaded. Then, only for SuccessiveVideo, it asks
    /// the server to reward the slot number carried in the pair's value.
    /// </summary>
    private void OnVideoComplete(KeyValuePair<PeriodRewardManager.RewardType, int> arg)
    {
        AudioSource _source = MonoSingleton<SoundManager>.Instance.GetSourceBGM;
        if (null != _source && null != _source.clip)
        {
            _source.volume = 1f;
        }

        if (arg.Key == PeriodRewardManager.RewardType.SuccessiveVideo)
        {
            GameObjectNetworkFrame.Instance.RequestRewardProgressiveVideoAD(arg.Value);
        }
    }

    /// <summary>
    /// Runs every 0.5 s while the popup is open. A non-negative cooldown is shown as remaining
    /// time. A negative cooldown means the free chips are claimable, so SetButton rebuilds the
    /// buttons, and it does so on every tick while the cooldown stays negative.
    /// </summary>
    private IEnumerator CollectTimer()
    {
        while (true)
        {
            var collectTime = PeriodRewardManager.Instance.GetCooldownTime(PeriodRewardManager.RewardType.FreeChip);

            if (0 <= collectTime.TotalSeconds)
            {
                labelTimer.text = GlobalData.Instance.GetRewardCenterTime(collectTime);
            }
            else
            {
                SetButton();
            }

            // Once server time passes SequenceResetTime, a single refresh request is sent, and
            // m_bLoadiing blocks repeats until OnNotifyProgressiveVideoADInfo clears it. In every
            // other case the label shows the time left until the reset.
            if (false == m_bLoadiing && GlobalData.Instance.GetServerTime() > GlobalData.Instance.SequenceResetTime())
            {
                m_bLoadiing = true;
                GameObjectNetworkFrame.Instance.NotifyRefreshProgressiveVideoADInfo();
            }
            else
            {
                TimeSpan resetTime = GlobalData.Instance.SequenceResetTime() - GlobalData.Instance.GetServerTime();
                labelVideoTimer.text = I2.Loc.LocalizationManager.GetTermTranslation("RankingChallenge_Popup_ResetAfter") + " " + GlobalData.Instance.GetRewardCenterTime(resetTime);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
    #endregion

    #region Tapjoy

    /// <summary>
    /// Registers the local user's ID with Tapjoy before creating the placement. An existing
    /// placement is kept and reused.
    /// </summary>
    private void HandleTapjoyConnectSuccess()
    {
        // 텝조이의 SetUserID 메서드는 텝조이로 전송되는 서버간(S2S) 호출에 사용되는 key:value 쌍을 설정합니다. SetUserID 메서드를 사용하려면 Tapjoy 대시보드에 이스케이프가 필요한 값을 통과시키도록 설정되어 있어야 합니다.
        TapjoyUnity.Tapjoy.SetUserID(UserManager.Instance.LocalUser.ID.ToString());

        if (null == offerwallPlacement)
            offerwallPlacement = TapjoyUnity.TJPlacement.CreatePlacement(TapjoyManager.Instance.TJPlacementName);
    }

    /// <summary>
    /// Each failure calls Connect again immediately with the SDK key.
    /// </summary>
    private void HandleTapjoyConnectFailure()
    {
        // 텝조이 서버 데이터 가져오기 재시도
        TapjoyUnity.Tapjoy.Connect(TapjoyManager.Instance.TJSDKKey);
    }

    private void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
        // If no content is available, the steps of OnClickBtn are undone here. In that case no
        // dismiss event will follow to undo them.
        if (placement.IsContentAvailable())
        {
            if (placement.GetName() == TapjoyManager.Instance.TJPlacementName)
            {
                // Reports the offerwall click to the server just before the content shows, as the
                // direct path in OnClickBtn does.
                GameObjectNetworkFrame.Instance.RequestNotifyClickOfferwall();
                placement.ShowContent();
            }
        }
        else
        {
            HandlePlacementContentDismiss(placement);
        }
    }

    private void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {
        // A failed request shows the no-ad message. No dismiss event follows, so the steps of
        // OnClickBtn are undone here.
        PanelPopupMessage _message = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
        _message.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Popup_VideoAd_Canceled_NoAd"));
        UIPopupPanelManager.PlayPopup(_message);
        HandlePlacementContentDismiss(placement);
    }

    private void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
    {
        // ContentReady는 ShowContent() 호출로 볼 컨텐츠가 준비될 때 발송됩니다
    }

    private void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
    {
        // contentShow은 Tapjoy 컨텐츠를 볼 수 있을 때 발행됩니다
    }

    /// <summary>
    /// Reverses what the offerwall click changed: it plays the lobby BGM at volume 1, stops the
    /// manual touch defence and restores the normal ping time. Tapjoy calls it on dismiss, and both
    /// request handlers call it directly.
    /// </summary>
    private void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        // 텝조이 광고 끝나고 해야 할 것
        MonoSingleton<SoundManager>.Instance.PlayBGM(AttachedSoundData.BGM_LOBBY, 1f);

        // 텝조이 창 띄우는 시간 동안 막았던 터치 해제
        Singleton<PopupUI>.Instance.StopTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.MANUAL);

        // 늘렸던 핑타임 원래대로 되돌리기
        GameObjectNetworkFrame.Instance.RequestNotifyExtendCheckPingTime(false);
    }

    /// <summary>
    /// Both virtual-goods handlers only call Completed on the request, which tells Tapjoy the
    /// request was handled. No item is granted in this class.
    /// </summary>
    private void HandleOnPurchaseRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId)
    {
        request.Completed();
    }

    private void HandleOnRewardRequest(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity)
    {
        // 플레이어가 만족시키고 게임 내 보상을받을 수있는 요청을 완료 하면 발생 합니다.
        request.Completed();
    }


    #endregion

    /// <summary>
    /// Sets Tapjoy's user consent and GDPR state, then connects; all of this is skipped when
    /// TapjoyManager has no instance. The outcome of Connect arrives in HandleTapjoyConnectSuccess
    /// or HandleTapjoyConnectFailure, but only if OnIn subscribed them.
    /// </summary>
    [NetworkCommon.ProtocolMethod(NetworkCommon.ProtocolIDs.S2C_TAPJOY_ALLOW_RESULT, NetworkCommon.eMethodSequence.Third)]
    private void OnServerGroupResult(NetworkCommon.Pack_String packet)
    {
        if (null == TapjoyManager.Instance) return;

        TapjoyUnity.Tapjoy.SetUserConsent("BOEFEAyOEFEAyAHABDENAI4AAAB9vABAASA");
        // GDPR handling is turned on only when privacy_policy equals 2.
        TapjoyUnity.Tapjoy.SubjectToGDPR(2 == GlobalData.Instance.privacy_policy ? true : false);
        TapjoyUnity.Tapjoy.Connect(TapjoyManager.Instance.TJSDKKey);
    }

    /// <summary>
    /// Matches requestTableID against the FreeChip and Video RewardCenterIDs. A free-chip success
    /// redraws the buttons and, if FreeChipVideo is available, hands over to PanelPopupRewardType
    /// and closes. A video success opens PanelPopupRewardAgain, reports the chip amount (0 when a
    /// table row is missing) and closes. Every success plays the receive sound, and the too-early
    /// error only redraws.
    /// </summary>
    [NetworkCommon.ProtocolMethod(NetworkCommon.ProtocolIDs.S2C_RESULT_RECV_PERIOD_REWARD, NetworkCommon.eMethodSequence.Third)]
    protected virtual void OnPeriodRewardResult(NetworkCommon.Pack_PeriodResult packet)
    {
        if (NetworkCommon.ErrCode.Succeed == packet.errCode)
        {
            var _keyData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var _rewardVideoKeyData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.Video.ToString());

            if (packet.requestTableID == _keyData.RewardCenterID)
            {
                SetButton();

                if (PeriodRewardManager.Instance.IsAvailable(PeriodRewardManager.RewardType.FreeChipVideo))
                {
                    PanelPopupRewardType panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardType>("PanelPopupRewardType");
                    UIPopupPanelManager.PlayPopup(panelPopup);

                    Out();
                }
            }
            else if (packet.requestTableID == _rewardVideoKeyData.RewardCenterID)
            {
                PanelPopupRewardAgain panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardAgain>("PanelPopupRewardAgain");
                panelPopup.SetData(PeriodRewardManager.RewardType.Video);
                UIPopupPanelManager.PlayPopup(panelPopup);

                int _chip = 0;

                TableHeader.TableHeader_RewardCenter_New _tableReawrdCenter = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, packet.requestTableID);
                if (null != _tableReawrdCenter)
                {
                    TableHeader.TableHeader_Reward _tableReward = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, _tableReawrdCenter.RewardID);
                    _chip = (null != _tableReward) ? _tableReward.Chip : 0;
                }

                MCGoliathManager.Instance.EventVideoAD(PeriodRewardManager.RewardType.Video, "get_reward", TableHeader.Enum_GoodsType.Chip, _chip);

                Out();
            }
            MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.UI_RECEIVE);
        }
        else if (NetworkCommon.ErrCode.PeriodReward_Need_MoreTime == packet.errCode)
        {
            SetButton();
        }
    }

    [NetworkCommon.ProtocolMethod(NetworkCommon.ProtocolIDs.S2C_PRIVACY_POLICY_UPDATE_RESULT, NetworkCommon.eMethodSequence.Third)]
    private void OnPrivacyPolicyUpdateResult(NetworkCommon.Pack_PrivacyPolicyUpdateResult packet)
    {
        // After a successful policy update, resumes the action that asked for consent, chosen by
        // show_policy_type: either the offerwall or a video ad. If privacy_policy equals 2, or the
        // ConsentTargetedVideoAdOfferWallAfterNo config's Value1 is 1, the action goes ahead; any
        // other value shows the refusal message as a top popup. Re-entering OnClickBtn runs the
        // ShowTargerAdPopup check again.
        if (NetworkCommon.ErrCode.Succeed == packet.code)
        {
            if (GlobalData.ShowPolicyType.Offerwall == GlobalData.Instance.show_policy_type)
            {
                if (2 == GlobalData.Instance.privacy_policy)
                {
                    if (null != btnOfferwall)
                        OnClickBtn(btnOfferwall);
                }
                else
                {
                    // int.Parse throws if Value1 is not an integer string.
                    int _type = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo").Value1);
                    if (1 == _type)
                    {
                        if (null != btnOfferwall)
                            OnClickBtn(btnOfferwall);
                    }
                    else
                    {
                        var _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                        _popup.SetData(CommonDefines.MessageType.OK, string.Format(I2.Loc.LocalizationManager.GetTermTranslation("ConsentTargetedVideoAdOfferWallNo"), (object)null));
                        UIPopupPanelManager.PlayTopPopup(_popup, 2);
                    }
                }
            }
            else if (GlobalData.ShowPolicyType.Ad == GlobalData.Instance.show_policy_type)
            {
                if (2 == GlobalData.Instance.privacy_policy)
                {
                    UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.Video);
                }
                else
                {
                    int _type = int.Parse(TableManager.GetData<TableHeader.TableHeader_CommonConfig>(TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo").Value1);
                    if (1 == _type)
                    {
                        UnityAdsManager.Instance.ShowAds(PeriodRewardManager.RewardType.Video);
                    }
                    else
                    {
                        var _popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                        _popup.SetData(CommonDefines.MessageType.OK, string.Format(I2.Loc.LocalizationManager.GetTermTranslation("ConsentTargetedVideoAdOfferWallNo"), (object)null));
                        UIPopupPanelManager.PlayTopPopup(_popup, 2);
                    }
                }
            }
        }
    }

    [NetworkCommon.ProtocolMethod(NetworkCommon.ProtocolIDs.S2C_NOTIFY_PROGRESSIVE_VIDEO_AD_INFO, NetworkCommon.eMethodSequence.Third)]
    private void OnNotifyProgressiveVideoADInfo(NetworkCommon.Pack_NotifyProgressiveVideoADInfo packet)
    {
        // Clears the loading flag so CollectTimer can request again after the next reset, then
        // redraws the slots with the new SequenceID.
        m_bLoadiing = false;
        SetButton();
    }

    [NetworkCommon.ProtocolMethod(NetworkCommon.ProtocolIDs.S2C_RESULT_REWARD_PROGRESSIVE_VIDEO_AD, NetworkCommon.eMethodSequence.Third)]
    private void OnRewardProgressiveVideoADResult(NetworkCommon.Pack_RewardProgressiveVideoADResult packet)
    {
        // On success, PanelPopupRewardComplete looks up the reward for the current SequenceID. A
        // reset-sequence error retries slot 1 only when SequenceID is already 0. The other known
        // errors each show their own localized message, and unknown codes are ignored.
        if (NetworkCommon.ErrCode.Succeed == packet.Code)
        {
            var panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardComplete>("PanelPopupRewardComplete");
            panelPopup.SetData(PeriodRewardManager.RewardType.SuccessiveVideo);
            UIPopupPanelManager.PlayPopup(panelPopup);
        }
        else if (NetworkCommon.ErrCode.ProgressiveVideoAD_Error_Invalid_SequenceID == packet.Code)
        {
            var panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
            panelPopup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Popup_VideoAd_Again_Info4"));
            UIPopupPanelManager.PlayPopup(panelPopup);
        }
        else if (NetworkCommon.ErrCode.ProgressiveVideoAD_Error_Reset_SequenceID == packet.Code)
        {
            if (0 == GlobalData.Instance.SequenceID())
            {
                GameObjectNetworkFrame.Instance.RequestRewardProgressiveVideoAD(1);
            }
            else
            {
                var panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
                panelPopup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Popup_VideoAd_Again_Info5"));
                UIPopupPanelManager.PlayPopup(panelPopup);
            }
        }
        else if (NetworkCommon.ErrCode.ProgressiveVideoAD_Error_Aleady_Play_All_VideoAD == packet.Code)
        {
            var panelPopup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
            panelPopup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Popup_VideoAd_Again_Info6"));
            UIPopupPanelManager.PlayPopup(panelPopup);
        }
    }

}
