/*
 * Shows a popup offering more chips for watching another video ad, for the reward type given by
 * SetData before it opens. OnIn follows the type through the RewardCenterKey, RewardCenter_New and
 * Reward tables to show the chip amount, refreshes the profile bar and restarts the effect. OK
 * either opens the targeted-ad consent popup or starts the ad directly. A successful period-reward
 * reply for the matching reward center replays the effect and sends an analytics event, and a
 * privacy-policy reply may start the ad after consent. OnOut resets the type to None, so SetData
 * has to be called before each opening.
 */
using UnityEngine;
using I2.Loc;
using NetworkCommon;

public class PanelPopupRewardAgain : UIPopupPanelAttach
{
    [SerializeField] GameObject btnOk;
    [SerializeField] GameObject btnCancel;
    [SerializeField] UILabel labelCoin;
    [SerializeField] UILabel labelMsg;

    [SerializeField] GameObject objEffect;

    /// <summary>
    /// Set by SetData before opening and cleared to None in OnOut; its enum name is the key into
    /// the RewardCenterKey table.
    /// </summary>
    private PeriodRewardManager.RewardType m_rewardType;

    protected override void OnAwake()
    {
        base.OnAwake();
        UIEventListener.Get( btnOk ).onClick = OnClickBtn;
        UIEventListener.Get( btnCancel ).onClick = OnClickBtn;
    }

    protected override void OnIn( bool isFirstCall )
    {
        base.OnIn( isFirstCall );

        var periodData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, m_rewardType.ToString());
        var rewardCenter = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, periodData.RewardCenterID);
        var rewardData = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, rewardCenter.RewardID);

        // The localized format takes the chip amount as its argument, and the coin label shows the
        // same amount with thousands separators.
        labelMsg.text = string.Format(LocalizationManager.GetTermTranslation("Popup_VideoAd_Again_Info"), rewardData.Chip);

        labelCoin.text = string.Format( "{0:#,0}", rewardData.Chip );

        UIObjectProfile script = GetAttachedScript<UIObjectProfile>( "ItemBarMain" );
        if( script != null )
        {
            script.SetData( Singleton<UserManager>.Instance.LocalUser );
        }

        // Turning the effect off and then on restarts it each time the popup opens.
        objEffect.SetActive( false );
        objEffect.SetActive( true );
    }

    protected override void OnOut()
    {
        base.OnOut();

        m_rewardType = PeriodRewardManager.RewardType.None;
    }

    protected override void OnFocus()
    {
        base.OnFocus();

        // The bar is refreshed again whenever the popup regains focus, so its balance follows
        // changes made while another panel was on top.
        UIObjectProfile script = GetAttachedScript<UIObjectProfile>( "ItemBarMain" );
        if( script != null )
        {
            script.SetData( Singleton<UserManager>.Instance.LocalUser );
        }
    }

    public void SetData( PeriodRewardManager.RewardType type )
    {
        m_rewardType = type;
    }

    #region Override
    protected override void OnEventEscape()
    {
        if( btnCancel.activeInHierarchy )
        {
            OnClickBtn( btnCancel );
        }
    }
    #endregion

    void OnClickBtn( GameObject btn )
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE( null );

        if( btn == btnOk )
        {
            // When the consent popup is due it opens with the "video_ad" context; otherwise the ad
            // for m_rewardType starts directly.
            if( Singleton<GlobalData>.Instance.ShowTargerAdPopup() )
            {
                PanelPopupTargetedAd panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupTargetedAd>( "PanelPopupTargetedAd" );
                panel.SetPopupContext( "video_ad" );
                UIPopupPanelManager.PlayPopup( panel );
            }
            else
            {
                UnityAdsManager.Instance.ShowAds( m_rewardType );
            }
        }
        else if( btn == btnCancel )
        {
            Out();
        }
    }

    #region Network
    [ProtocolMethod( RmiProtocol.ServerToClientS2C_PeriodReward, eMethodSequence.Third )]
    void OnPeriodRewardResult( Pack_PeriodResult packet )
    {
        if( packet.errCode == ErrCode.OK )
        {
            var periodData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, m_rewardType.ToString());
            // Only a reply for this popup's reward center counts, and the popup stays open
            // afterwards.
            if (packet.requestTableID == periodData.RewardCenterID)
            {
                objEffect.SetActive(false);
                objEffect.SetActive(true);

                MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.UI_RECEIVE);

                UIObjectProfile script = GetAttachedScript<UIObjectProfile>("ItemBarMain");
                if (script != null)
                {
                    script.SetData(Singleton<UserManager>.Instance.LocalUser);
                }

                var rewardCenterData = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, packet.requestTableID);

                // The chip amount is used only for the analytics event and falls back to 0 when a
                // table row is missing.
                int rewardChip = 0;
                if (rewardCenterData != null)
                {
                    var rewardData = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, rewardCenterData.RewardID);
                    rewardChip = rewardData != null ? rewardData.Chip : 0;
                }
                Singleton<MCGoliathManager>.Instance.EventVideoAD(m_rewardType, "get_reward", TableHeader.Enum_GoodsType.Chip, rewardChip);
            }
        }
    }

    [ProtocolMethod( RmiProtocol.ServerToClient_PrivacyPolicy, eMethodSequence.Third )]
    void OnPrivacyPolicyUpdateResult( Pack_PrivacyPolicyUpdateResult packet )
    {
        // Acts only on a successful reply while the policy prompt was shown for ads. A
        // privacy_policy of 2 plays the ad; otherwise the ad still plays when the config value is
        // 1, and any other value shows a two-second message on top.
        if( packet.code == ErrCode.OK && Singleton<GlobalData>.Instance.show_policy_type == GlobalData.ShowPolicyType.Ad )
        {
            if( Singleton<GlobalData>.Instance.privacy_policy == 2 )
            {
                UnityAdsManager.Instance.ShowAds( m_rewardType );
            }
            else
            {
                // int.Parse throws if the config value is not an integer.
                int show_no = int.Parse( TableManager.GetData<TableHeader.TableHeader_CommonConfig>( TableManager.TableType.CommonConfig, "ConsentTargetedVideoAdOfferWallAfterNo" ).Value1 );
                if( show_no == 1 )
                {
                    UnityAdsManager.Instance.ShowAds( m_rewardType );
                }
                else
                {
                    PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>( "PanelPopupMessage" );
                    panel.SetData( CommonDefines.MessageType.OK, string.Format( LocalizationManager.GetTermTranslation( "ConsentTargetedVideoAdOfferWallNo" ), (object)null ) );
                    UIPopupPanelManager.PlayTopPopup( panel, 2f );
                }
            }
        }
    }
    #endregion
}
