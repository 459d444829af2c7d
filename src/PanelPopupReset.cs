/*
 * Runs a popup that offers a paid reset of the Challenge ranking run for the newest Challenge
 * period. On entry, SetMDate finds that period and its end time, and EnalbeReset compares the time
 * left against a configured limit. The popup then shows either the reset view with the store price
 * or the limit view, along with the player's clear time. A per-frame Timer coroutine counts down
 * to the period end, switches to the limit view once too little time remains, and closes the popup
 * at the end. OK either opens the shop or requests the purchase, and a matching purchase reply
 * shows the complete view, whose OK runs the callback from SetData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkCommon;
using I2.Loc;
using Nettention.Proud;

public class PanelPopupReset : UINetPopupPanel
{
    #region UIEvent
    [SerializeField] private UILabel labelOk;
    [SerializeField] private GameObject btnOk;
    [SerializeField] private GameObject btnClose;
    [SerializeField] private GameObject btnCompleteOk;
    [SerializeField] private GameObject btnLimitOk;

    [SerializeField] private GameObject objReset;
    [SerializeField] private GameObject objResetLimit;
    [SerializeField] private GameObject objResetComplete;

    [SerializeField] UILabel labelRankingResetTime;
    [SerializeField] UILabel labelMyRecord;
    #endregion

    /// <summary>
    /// Highest Challenge period number and its end time, both filled by SetMDate; m_date drives
    /// EnalbeReset and Timer, and OnClickBtn compares m_period with a fresh scan to detect a new
    /// period.
    /// </summary>
    int m_period = 0;
    DateTime m_date;
    /// <summary>
    /// Read from config in OnIn only when reset is allowed, so in the limit view it keeps its
    /// previous value (0 on first use); OnClickBtn and OnPurchaseItemResult both depend on it.
    /// </summary>
    int store_id;                                      

    ChallengeResetCallback m_callback;

    protected override void OnAwake()
    {
        base.OnAwake();

        UIEventListener.Get(this.btnOk).onClick = OnClickBtn;
        UIEventListener.Get(this.btnClose).onClick = OnClickBtn;
        UIEventListener.Get(this.btnCompleteOk).onClick = OnClickBtn;
        UIEventListener.Get(this.btnLimitOk).onClick = OnClickBtn;
    }

    protected override void OnIn( bool isFirstCall )
    {
        base.OnIn( isFirstCall );

        // Must run before EnalbeReset, which measures the time left until m_date.
        SetMDate();
        if( EnalbeReset() )
        {
            objReset.SetActive( true );
            objResetLimit.SetActive( false );
            objResetComplete.SetActive( false );
            btnClose.SetActive( true );

            store_id = GetStoreID();
            // Price label: an IAP item shows its store price string, otherwise Chip and then Cash
            // are tried with thousands separators (1500 becomes "1,500"); with none of these the
            // label keeps its old text.
            var storeData = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, store_id);
            if (StaticUtil.IsIAP(storeData.ID))
            {
                labelOk.text = TableManager.GetIAPValue(storeData);
            }
            else if (storeData.Chip > 0)
            {
                labelOk.text = string.Format("{0:#,0}", storeData.Chip);
            }
            else if (storeData.Cash > 0)
            {
                labelOk.text = string.Format("{0:#,0}", storeData.Cash);
            }
        }
        else
        {
            DisableReset();
        }

        List<RankProperty> list = Singleton<RankingManager>.Instance.GetRankProperty();
        int period_number = 0;
        for( int ii = 0, max = list.Count; ii < max; ii++ )
        {
            if( list[ii].rankType != TableHeader.Enum_RankingType.Challenge )
            {
                continue;
            }
            if( list[ii].periodNumber > period_number )
            {
                period_number = list[ii].periodNumber;
            }
        }

        // A time is shown only when the Challenge history reports all stages cleared; a missing
        // ranking item for the current period gives a zero TimeSpan.
        SingleHistory single_history = Singleton<UserManager>.Instance.LocalUser.SingleHistories.Find( ( r )=> r.Type == TableHeader.Enum_SinglePlayType.Challenge );
        if( single_history != null && single_history.GetChallengeAllClear() )
        {
            var item = Singleton<RankingManager>.Instance.GetMyItem( TableHeader.Enum_RankingType.Challenge, Singleton<RankingManager>.Instance.GetPeriodKeyFromProperty( TableHeader.Enum_RankingType.Challenge ) );
            TimeSpan ts = new TimeSpan(item != null ? item.GetCallengeClearTicks() : 0);
            labelMyRecord.text = Singleton<GlobalData>.Instance.GetChallengeRecordTime(ts);
        }
        else
        {
            labelMyRecord.text = LocalizationManager.GetTermTranslation( "TImeAttack_RecordNone" );
        }

        // Started by name so that Clear can stop it by the same string when the popup goes out.
        StartCoroutine( "Timer" );
    }

    #region Override
    protected override void OnOut()
    {
        base.OnOut();
        Clear();
    }

    protected override void OnEventEscape()
    {
        // Escape closes only while the close button is visible; SetComplete hides it, so in the
        // complete view only the complete OK button leaves.
        if (btnClose.activeInHierarchy)
        {
            OnClickBtn(btnClose);
        }
    }
    #endregion

    public static int GetStoreID()
    {
        return Singleton<TableManager>.Instance.GetConfigValue<int>("TimeRaceResetStoreId");
    }

    void Clear()
    {
        StopCoroutine( "Timer" );
    }

    void OnClickBtn( GameObject btn )
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE( btn ); 

        if( btn == btnOk )
        {
            int period_number = 0;
            List<RankProperty> list = Singleton<RankingManager>.Instance.GetRankProperty();
            for( int ii = 0, max = list.Count; ii < max; ii++ )
            {
                if( list[ii].rankType != TableHeader.Enum_RankingType.Challenge ) continue;
                if( list[ii].periodNumber > period_number )
                {
                    period_number = list[ii].periodNumber;
                }
            }
            // A newer Challenge period appearing after the popup opened refuses the reset: opened
            // with period 5, a list now holding period 6 shows the new-season message.
            if( m_period < period_number )
            {
                PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>( "PanelPopupMessage" );

                panel.SetData( CommonDefines.MessageType.OK, LocalizationManager.GetTermTranslation( "Reset_ChallengeResetLimitTitle" ), LocalizationManager.GetTermTranslation( "NewSeasonStart" ) );
                UIPopupPanelManager.PlayPopup( panel );
            }
            else
            {
                SingleHistory single_history = Singleton<UserManager>.Instance.LocalUser.SingleHistories.Find( ( r )=> r.Type == TableHeader.Enum_SinglePlayType.Challenge );
                // No Challenge history, or a first achievement value of 0, means the reset is not
                // available yet.
                if( single_history == null || (int)single_history.AchievementByIndex( 0 ) == 0 )
                {
                    PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>( "PanelPopupMessage" );

                    panel.SetData( CommonDefines.MessageType.OK, LocalizationManager.GetTermTranslation( "Reset_ChallengeResetLimitTitle" ), LocalizationManager.GetTermTranslation( "Reset_ChallengeNotAvailable" ) );
                    UIPopupPanelManager.PlayPopup( panel );
                }
                else
                {
                    var storeData = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, store_id);
                    // Cash is checked before Chip, and the shop opens on that category only when
                    // the item costs that currency and the price exceeds the balance; otherwise
                    // the purchase is requested, including IAP items with no Cash or Chip price.
                    if (storeData.Cash > 0 && storeData.Cash > Singleton<UserManager>.Instance.LocalUser.playerData.Cash)
                    {
                        PanelPopupShop shop_panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
                        shop_panel.Show(TableHeader.Enum_ShopCategoryType.Cash, true);
                    }
                    else if (storeData.Chip > 0 && storeData.Chip > Singleton<UserManager>.Instance.LocalUser.playerData.GetDisplayChipValue())
                    {
                        PanelPopupShop shop_panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
                        shop_panel.Show(TableHeader.Enum_ShopCategoryType.Chip, true);
                    }
                    else
                    {
                        // No UI change happens here; the view changes only when
                        // OnPurchaseItemResult receives the reply for store_id.
                        Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(store_id, string.Empty);
                    }
                }
            }
        }
        else if( btn == btnClose )
        {
            Out();
        }
        else if( btn == btnCompleteOk )
        {
            // Closes first and then runs the callback given to SetData, if any.
            Out();
            ExecuteCallback();
        }
        else if( btn == btnLimitOk )
        {
            Out();
        }
    }

    /// <summary>
    /// Scans every rank property of Challenge type and keeps the highest periodNumber with its
    /// endDateTicks; with none, m_period is 0 and m_date keeps its previous value (default DateTime
    /// on first use).
    /// </summary>
    void SetMDate()
    {
        List<RankProperty> list = Singleton<RankingManager>.Instance.GetRankProperty();

        m_period = 0;
        for( int ii = 0, max = list.Count; ii < max; ii++ )
        {
            if( list[ii].rankType != TableHeader.Enum_RankingType.Challenge ) continue;

            if( list[ii].periodNumber > m_period )
            {
                RankProperty data = list[ii];

                m_period = data.periodNumber;
                m_date = new DateTime( data.endDateTicks );
            }
        }
    }

    public void SetData( ChallengeResetCallback callback )
    {
        m_callback = callback;
    }
    void ExecuteCallback()
    {
        if( m_callback != null )
        {
            m_callback();
        }
    }

    /// <summary>
    /// True only while the time left until m_date is strictly greater than the limit parsed from
    /// config: with a limit of 1 hour, 3 hours left gives true, while 30 minutes left or a past end
    /// time gives false.
    /// </summary>
    bool EnalbeReset()
    {
        //한계 시간 보다 넘었을 경우는 리셋 불가
        TableHeader.TableHeader_CommonConfig cc = TableManager.GetData<TableHeader.TableHeader_CommonConfig>( TableManager.TableType.CommonConfig, "Challenge_Reset_LimitTime" );
        TimeSpan limit = StaticUtil.StringToTimeSpan( cc.Value1 );
        TimeSpan cooldown = new TimeSpan( m_date.Ticks - Singleton<GlobalData>.Instance.GetServerTime().Ticks );
        if( cooldown > limit )
        {
            return true;
        }

        return false;
    }

    void DisableReset()
    {
        objReset.SetActive( false );
        objResetLimit.SetActive( true );
        objResetComplete.SetActive( false );
        btnClose.SetActive( true );
    }

    IEnumerator Timer()
    {
        // Makes DisableReset run once per Timer run; the check repeats every frame until the limit
        // is first reached.
        bool bDisable = true;

        while( true )
        {
            if( bDisable && EnalbeReset() == false )
            {
                bDisable = false;
                DisableReset();
            }

            // Skipped while m_date is the default DateTime, for example when no Challenge period
            // was found.
            if( m_date != new DateTime() )
            {
                TimeSpan cooldown = new TimeSpan( m_date.Ticks - Singleton<GlobalData>.Instance.GetServerTime().Ticks );
                // Once the end time passes, Out is called every frame the coroutine is still
                // running, and the label shows the no-record term.
                if( cooldown.TotalSeconds <= 0f )
                {
                    Out();
                }

                if( cooldown.Ticks > 0 )
                {
                    labelRankingResetTime.text = Singleton<GlobalData>.Instance.GetEndinTime( cooldown );
                }
                else
                {
                    labelRankingResetTime.text = LocalizationManager.GetTermTranslation( "TImeAttack_RecordNone" );
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Hides the close button so the complete OK button is the only way out, and tells
    /// RankingManager that the Challenge reset happened.
    /// </summary>
    void SetComplete()
    {
        objReset.SetActive( false );
        objResetLimit.SetActive( false );
        objResetComplete.SetActive( true );
        btnClose.SetActive( false );

        Singleton<RankingManager>.Instance.SetMyItemChallengeReset();
    }

    #region Network
    [ProtocolMethod( RmiProtocol.ServerToClientS2C_PurchaseItem, eMethodSequence.Fourth )]
    void OnPurchaseItemResult( Pack_PurchaseItems packet )
    {
        // Purchase replies for other store ids are ignored, and an IAP purchase does not switch to
        // the complete view here.
        if( store_id != packet.shopID ) return;

        if( StaticUtil.IsIAP( store_id ) == false )
        {
            SetComplete();
        }
    }
    #endregion
}
