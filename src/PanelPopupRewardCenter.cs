/*
 * Drives the reward center popup, with a timed free-chip button and a video-ad button. SetButton
 * shows either the claim button or the wait button together with the CollectTimer coroutine. Every
 * half second, CollectTimer updates the countdown and calls SetButton again once the cooldown goes
 * negative. A claim sends the FreeChip reward center id to the server. The reply handler either
 * refreshes the buttons and may hand over to PanelPopupRewardType, or, for the video reward, opens
 * PanelPopupRewardAgain with the Video type and closes. OnOut stops the timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkCommon;
using I2.Loc;

public class PanelPopupRewardCenter : UIPopupPanelAttach
{
    [SerializeField] GameObject btnClose;
    [SerializeField] GameObject btnReward;
    /// <summary>
    /// No click listener is registered for it; it only marks the waiting state.
    /// </summary>
    [SerializeField] GameObject btnWait;
    [SerializeField] GameObject btnVideo;

    [SerializeField] GameObject objRewardEffect;

    [SerializeField] UILabel labelTimer;
    [SerializeField] UILabel labelRewardChip;
    [SerializeField] UILabel labelRewardVedio;

    protected override void OnAwake()
    {
        base.OnAwake();
       
        UIEventListener.Get( btnClose ).onClick = OnClickBtn;
        UIEventListener.Get( btnReward ).onClick = OnClickBtn;
        UIEventListener.Get( btnVideo ).onClick = OnClickBtn;        
    }

    protected override void OnIn( bool isFirstCall )
    {
        base.OnIn( isFirstCall );

        SetButton();

        // Runs after SetButton, so the effect starts hidden whichever branch SetButton took.
        objRewardEffect.SetActive( false );
                
        UIObjectProfile script = GetAttachedScript<UIObjectProfile>( "ItemBarMain" );
        if( script != null )
        {
            script.SetData( Singleton<UserManager>.Instance.LocalUser );
        }
    }
        
    protected override void OnFocus()
    {
        base.OnFocus();

        UIObjectProfile script = GetAttachedScript<UIObjectProfile>( "ItemBarMain" );
        if( script != null )
        {
            script.SetData( Singleton<UserManager>.Instance.LocalUser );
        }
    }

    protected override void OnOut()
    {
        base.OnOut();

        StopCoroutine( "CollectTimer" );
    }

    #region Override
    protected override void OnEventEscape()
    {
        if( btnClose.activeInHierarchy )
        {
            OnClickBtn( btnClose );
        }
    }
    #endregion

    void OnClickBtn( GameObject btn )
    {
        // Close plays the button sound, while the reward button plays a haptic instead of a sound.
        if( btn == btnClose )
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE( btn );
            Out();
        }
        else if( btn == btnReward )
        {
            Singleton<HapticManager>.Instance.Play( HapticManager.Type.Impact_medium );

            // The FreeChip key leads to its reward center row, whose ID is sent as the claim
            // request.
            var periodData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var rewardData = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, periodData.RewardCenterID);
            Singleton<GameObjectNetworkFrame>.Instance.RequestRecvPeriodReward(rewardData.ID);
        }
        else if( btn == btnVideo )
        {
            MonoSingleton<SoundManager>.Instance.PlayBtnSE( btn );
            if( Singleton<GlobalData>.Instance.ShowTargerAdPopup() )
            {
                PanelPopupTargetedAd panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>( "PanelPopupTargetedAd" );
                panel.SetPopupContext( "video_ad" );
                UIPopupPanelManager.PlayPopup( panel );
            }
            else
            {
                UnityAdsManager.Instance.ShowAds( PeriodRewardManager.RewardType.Video );
            }
        }
    }

    void SetButton()
    {
        // Both buttons are hidden first so that exactly one of them ends up active.
        btnReward.SetActive( false );
        btnWait.SetActive( false );

        if( Singleton<PeriodRewardManager>.Instance.IsAvailable( PeriodRewardManager.RewardType.FreeChip ) == true )
        {                        
            btnReward.SetActive( true );
            objRewardEffect.SetActive( false );

            var periodData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var rewardData = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, periodData.RewardCenterID);
            var chipLimitData = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, rewardData.RewardID);
            labelRewardChip.text = string.Format( LocalizationManager.GetTermTranslation( "Freechips_Btn" ), chipLimitData.Chip );
            StopCoroutine( "CollectTimer" );
        }
        else
        {
            btnWait.SetActive(true);
            objRewardEffect.SetActive(true);

            // Stopping before starting keeps a single timer, since SetButton is called repeatedly,
            // including from CollectTimer itself.
            StopCoroutine("CollectTimer");
            StartCoroutine("CollectTimer");
        }

        // The video label is filled on every call, whichever state the free-chip button is in.
        var periodDataVideo = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.Video.ToString());
        var rewardDataVideo = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, periodDataVideo.RewardCenterID);
        var chipLimitDataVideo = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, rewardDataVideo.RewardID);
        labelRewardVedio.text = string.Format( LocalizationManager.GetTermTranslation( "Freechips_Btn" ), chipLimitDataVideo.Chip );
    }

    IEnumerator CollectTimer()
    {
        while( true )
        {
            TimeSpan _cooldown = Singleton<PeriodRewardManager>.Instance.GetCooldownTime( PeriodRewardManager.RewardType.FreeChip, 0 );
            // A zero or positive cooldown only updates the label; a negative one calls SetButton,
            // which stops the timer if the reward is claimable or restarts it if not.
            if( _cooldown.TotalSeconds >= 0 )
            {
                labelTimer.text = Singleton<GlobalData>.Instance.GetRewardCenterTime(_cooldown);
            }
            else
            {
                SetButton();
            }

            yield return new WaitForSeconds( 0.5f );
        }
    }

    #region Network
    [ProtocolMethod( RmiProtocol.ServerToClientS2C_PeriodRewardItemList, eMethodSequence.Second )]
    void OnPeriodRewardList( Pack_PeriodRewardItem packet )
    {
        if( packet.list.Count > 0 )
        {
        }
    }

    [ProtocolMethod( RmiProtocol.ServerToClientS2C_PeriodReward, eMethodSequence.Third )]
    protected virtual void OnPeriodRewardResult( Pack_PeriodResult packet )
    {
        if( packet.errCode == ErrCode.OK )
        {
            var periodDataFree = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChip.ToString());
            var periodDataVideo = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.Video.ToString());
            // The reply is matched by reward center id. A FreeChip claim refreshes the buttons
            // and, when FreeChipVideo is available, opens PanelPopupRewardType and closes. A Video
            // claim opens PanelPopupRewardAgain for Video, sends the analytics event and closes.
            if (packet.requestTableID == periodDataFree.RewardCenterID)
            {
                SetButton();

                if (Singleton<PeriodRewardManager>.Instance.IsAvailable(PeriodRewardManager.RewardType.FreeChipVideo))
                {
                    PanelPopupRewardType panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardType>("PanelPopupRewardType");
                    UIPopupPanelManager.PlayPopup(panel);
                    Out();
                }
            }
            else if (packet.requestTableID == periodDataVideo.RewardCenterID)
            {
                PanelPopupRewardAgain panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardAgain>("PanelPopupRewardAgain");
                panel.SetData(PeriodRewardManager.RewardType.Video);
                UIPopupPanelManager.PlayPopup(panel);

                int rewardChip = 0;
                var rewardCenterData = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, packet.requestTableID);
                if (rewardCenterData != null)
                {
                    var rewardData = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, rewardCenterData.RewardID);
                    rewardChip = rewardData != null ? rewardData.Chip : 0;
                }
                Singleton<MCGoliathManager>.Instance.EventVideoAD(PeriodRewardManager.RewardType.Video, "get_reward", TableHeader.Enum_GoodsType.Chip, rewardChip);
                Out();
            }

            // Plays on every successful reply, including ids that match neither reward.
            MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.UI_RECEIVE);
        }
        else if( packet.errCode == ErrCode.PeriodReward_Need_MoreTime )
        {
            SetButton();
        }
    }

    #endregion
}
