/*
 * Offers free chips for watching a video ad and follows that flow through to the server's reward
 * result. When shown, it finds the chip amount through three chained table lookups and refreshes
 * the item bar with the local user. The close and video buttons share one click handler. The video
 * button either opens a targeted-ad popup or plays the ad right away. Two protocol handlers react
 * to server replies: one for a successful video reward, and one for a privacy policy update, which
 * decides whether the ad may play.
 */
using UnityEngine;

using I2.Loc;

using NetworkCommon;

using TableHeader;

using Nettention.Proud;

public class PanelPopupRewardType : UIPopupPanelAttach
{
	#region member variable

    [SerializeField]
    private GameObject btnClose;

    [SerializeField]
    private GameObject btnVideo;

    [SerializeField]
    private UILabel labelCoin;

    #endregion

    #region UIPopupPanelAttach methods

    protected override void OnAwake()
    {
        base.OnAwake();

        // Both buttons get the same delegate, so OnClickBtn tells them apart by comparing the
        // clicked object with each field.
        UIEventListener.Get( btnClose ).onClick = OnClickBtn;
        UIEventListener.Get( btnVideo ).onClick = OnClickBtn;
	}

    protected override void OnIn( bool isFirstCall )
    {
        base.OnIn( isFirstCall );

        // Each row supplies the key for the next lookup. The FreeChipVideo enum name gives a
        // reward center ID, that gives a reward ID, and that gives the Chip amount.
        TableHeader_RewardCenterKey adTableHeader = TableManager.GetData<TableHeader_RewardCenterKey>( TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChipVideo.ToString() );

        TableHeader_RewardCenter_New rewardCenterTableHeader = TableManager.GetData<TableHeader_RewardCenter_New>( TableManager.TableType.RewardCenter_New, adTableHeader.RewardCenterID );

        // The amount is shown with group separators, so 12500 becomes "+12,500" under a culture
        // that uses commas.
        TableHeader_Reward rewardTableHeader = TableManager.GetData<TableHeader_Reward>( TableManager.TableType.Reward, rewardCenterTableHeader.RewardID );

        // 코인 값
        labelCoin.text = string.Format( "+{0:#,0}", rewardTableHeader.Chip );

        // item bar 정보 갱신
        UIObjectProfile itemBarMain = GetAttachedScript<UIObjectProfile>( "ItemBarMain" );

        // The item bar is optional; when no attached "ItemBarMain" is found, this step is skipped.
        if( itemBarMain != null )
            itemBarMain.SetData( Singleton<UserManager>.Instance.LocalUser );
    }

    protected override void OnEventEscape()
    {
        // Escape counts as pressing close only while the close button is active in the hierarchy;
        // otherwise it does nothing.
        if( btnClose.activeInHierarchy == true )
            OnClickBtn( btnClose );
    }

    #endregion

    #region btn methods

    private void OnClickBtn( GameObject btn )
    {
        // 닫기
        if( btn == btnClose )
        {
            MonoSingleton< SoundManager >.Instance.PlayBtnSE();

            Out();
        }
        // 동영상 재생
        else if( btn == btnVideo )
        {
            MonoSingleton< SoundManager >.Instance.PlayBtnSE();

            // When GlobalData asks for the targeted-ad popup, that popup opens with the "video_ad"
            // context instead of the ad playing now.
            if( Singleton<GlobalData>.Instance.ShowTargerAdPopup() )
            {
                PanelPopupTargetedAd panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>( "PanelPopupTargetedAd" );

                panel.SetPopupContext( "video_ad" );

                UIPopupPanelManager.PlayPopup( panel );
            }
            else
            {            
                UnityAdsManager.Instance.ShowAds( PeriodRewardManager.RewardType.FreeChipVideo );     
            }   
        }
    }

    #endregion

    #region Protocol Methods

    /// <summary>
    /// Every period reward result arrives here, but this popup acts only on a success whose
    /// requestTableID matches the video reward center ID. Results for other rewards are ignored.
    /// </summary>
    [ProtocolMethod( RmiIDDefines.OnPeriodRewardResult, eMethodSequence.Third )]
    private void OnPeriodRewardResult( Pack_PeriodResult packet )
    {
        // 리워드 완료
        if( packet.errCode == ErrCode.Success )
        {
            TableHeader_RewardCenterKey adTableHeader = TableManager.GetData<TableHeader_RewardCenterKey>( TableManager.TableType.RewardCenterKey, PeriodRewardManager.RewardType.FreeChipVideo.ToString() );

            // 동영상 광고 보상
            if( packet.requestTableID == adTableHeader.RewardCenterID )
            {
                MonoSingleton< SoundManager >.Instance.PlaySE( AttachedSoundData.UI_RECEIVE );

                // 보상 완료 popup 연출
                PanelPopupRewardComplete panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupRewardComplete>( UIPopupPanelManager.PanelName.PanelPopupRewardComplete.ToString() );

                panel.SetData( PeriodRewardManager.RewardType.FreeChipVideo );

                // The completion popup is started before this panel closes itself with Out.
                UIPopupPanelManager.PlayPopup( panel );
                
                Out();

                // The chip amount is looked up again from the packet's table ID. It stays 0 if the
                // reward center row or the reward row is missing, and is then passed to
                // EventVideoAD with "get_reward".
                int chipValue = 0;

                TableHeader_RewardCenter_New rewardCenterTableHeader = TableManager.GetData<TableHeader_RewardCenter_New>( TableManager.TableType.RewardCenter_New, packet.requestTableID );

                if (null != rewardCenterTableHeader)
                {
                    TableHeader_Reward rewardTableHeader = TableManager.GetData<TableHeader_Reward>( TableManager.TableType.Reward, rewardCenterTableHeader.RewardID );

                    chipValue = rewardTableHeader != null ? rewardTableHeader.Chip : 0;
                }

                Singleton<MCGoliathManager>.Instance.EventVideoAD( PeriodRewardManager.RewardType.FreeChipVideo, "get_reward", Enum_GoodsType.Chip, chipValue );
            }
        }
    }

    /// <summary>
    /// 개인 정보 보호 정책 갱신 시
    /// </summary>
    [ProtocolMethod( RmiIDDefines.OnPrivacyPolicyUpdateResult, eMethodSequence.Third )]
    private void OnPrivacyPolicyUpdateResult( Pack_PrivacyPolicyUpdateResult packet )
    {
        // This handler acts only on success, and only when the policy being shown is the ad type.
        if( packet.code == ErrCode.Success )
        {
            // 광고동의 UI 보여줌
            if( Singleton<GlobalData>.Instance.show_policy_type == GlobalData.ShowPolicyType.Ad )
            {
                // 동의
                if( Singleton<GlobalData>.Instance.privacy_policy == 2 )
                {
                    UnityAdsManager.Instance.ShowAds( PeriodRewardManager.RewardType.FreeChipVideo );
                }
                // 미동의
                else
                {
                    // Value1 of this config row is parsed as an integer; int.Parse throws if it is
                    // not numeric. A value of 1 still allows the ad after a refusal, and any other
                    // value shows a blocking message.
                    int isAd = int.Parse( TableManager.GetData<TableHeader_CommonConfig>( TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo" ).Value1 );

                    // 미동의하고 광고를 허용이라면
                    if( isAd == 1 )
                    {
                        UnityAdsManager.Instance.ShowAds( PeriodRewardManager.RewardType.FreeChipVideo );
                    }
                    // 차단
                    else
                    {
                        PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>( UIPopupPanelManager.PanelName.PanelPopupMessage.ToString() );

                        // The localized term is formatted with a single null argument.
                        panel.SetData( CommonDefines.MessageType.OK, string.Format( LocalizationManager.GetTermTranslation( "ConsentTargetedVideoAdOfferWallNo" ), (object)null ) );

                        UIPopupPanelManager.PlayTopPopup( panel, 2 );
                    }
                }
            }
        }
    }

    #endregion
}
