/*
 * Shows the local user's challenge status: never played, in progress, cleared and ranked, or
 * cleared but unranked. It also shows a countdown to the end of the ranking period and, while a
 * run is in progress, the running elapsed time. SetData hides all four state objects and picks one
 * from the user's challenge history and the ranking list. It then finds the latest challenge
 * period with SetMDate and restarts the StatusTimer coroutine, which refreshes the labels every
 * frame until Clear stops it. m_bRanking tells the coroutine whether to track elapsed time, and
 * m_date drives the countdown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIObjectTimeRecord : MonoBehaviour
{
    [SerializeField] private GameObject objRecordNone;
    [SerializeField] private GameObject objRecording;
    [SerializeField] private GameObject objRecordClear;
    [SerializeField] private GameObject objRecordClearNoneRank;
    [SerializeField] private UILabel labelResetAfter;
    [SerializeField] private UILabel labelRanking;
    [SerializeField] private UILabel labelNonRanking;
    [SerializeField] private UILabel labelTimer;
    [SerializeField] private UILabel labelBestRecording;
    /// <summary>
    /// True only while the challenge is in progress; StatusTimer reads it each frame.
    /// </summary>
    private bool m_bRanking = false;
    /// <summary>
    /// End of the latest challenge period; a default value tells StatusTimer to leave the countdown
    /// label alone.
    /// </summary>
    private DateTime m_date;
    private int m_period;
    private Coroutine m_coTimer;

    private void Awake()
    {
    }

    /// <summary>
    /// Stops the per-frame coroutine that SetData starts.
    /// </summary>
    public void Clear()
    {
        if (m_coTimer != null)
        {
            StopCoroutine(m_coTimer);
            m_coTimer = null;
        }
    }

    public void SetData()
    {
		objRecordNone.SetActive(false);
		objRecording.SetActive(false);
        objRecordClear.SetActive(false);
        objRecordClearNoneRank.SetActive(false);

        SingleHistory history = Singleton<UserManager>.Instance.LocalUser.SingleHistories.Find(r => r.Type == TableHeader.Enum_SinglePlayType.Challenge);
        // No challenge history entry means the user never played, which shows the none state.
        if (history == null)
        {
            this.m_bRanking = false;
            objRecordNone.SetActive(true);
        }
        else
        {
            if (history.GetChallengeAllClear())
            {
                this.m_bRanking = false;

                bool rank_inside = false;
                List<RankUserItem> lstRank = Singleton<RankingManager>.Instance.GetRankData(TableHeader.Enum_RankingType.Challenge);
                if(lstRank != null)
                {
                    // Scans the whole ranking list for the local session ID and shows the 1-based
                    // position, e.g. index 4 shows # 5. The loop does not break, so a later match
                    // would overwrite the label.
                    for(int i = 0, max = lstRank.Count; i < max; ++i)
                    {
                        if(lstRank[i].SessionID == Singleton<UserManager>.Instance.LocalUser.playerData.SessionID)
                        {
                            this.objRecordClear.SetActive(true);
                            rank_inside = true;
                            if(this.labelRanking != null)
                            {
                                this.labelRanking.text = string.Format("[FE9D72]{0}[-] # {1}", I2.Loc.LocalizationManager.GetTermTranslation("TimeAttackInfo_MyRank"), i + 1);
                            }
                        }
                    }
                }

                if(rank_inside == false)
                {
                    this.objRecordClearNoneRank.SetActive(true);

                    // An unranked clear falls back to the user's own item for the current period
                    // to show a clear time.
                    RankUserItem item = Singleton<RankingManager>.Instance.GetMyItem(TableHeader.Enum_RankingType.Challenge, Singleton<RankingManager>.Instance.GetPeriodKeyFromProperty(TableHeader.Enum_RankingType.Challenge));
                    // With no own item for the period, as after a reset, the clear time shows as zero.
                    TimeSpan ts = new TimeSpan(item != null ? item.GetCallengeClearTicks() : 0);
                    if(this.labelNonRanking != null)
                    {
                        this.labelNonRanking.text = string.Format("{0} {1}", I2.Loc.LocalizationManager.GetTermTranslation("TimeAttackInfo_MyRecord"), Singleton<GlobalData>.Instance.GetChallengeRecordTime(ts));
                    }
                }


            }
            else if(history.GetChallengeNoneClear())
            {
                this.m_bRanking = false;
                objRecordNone.SetActive(true);
            }
            else
            {
                // History that is neither all clear nor none clear counts as in progress, which
                // turns on elapsed-time tracking.
                this.m_bRanking = true;
                objRecording.SetActive(true);
            }
        }
        SetMDate();
        // Stopping any previous coroutine first keeps a single timer running when SetData is
        // called again.
        if (m_coTimer != null)
            StopCoroutine(m_coTimer);
        m_coTimer = StartCoroutine(StatusTimer());
    }

    public void SetBestRecoring()
    {
        if (this.labelBestRecording == null) return;

        var item = Singleton<RankingManager>.Instance.GetMyItem(TableHeader.Enum_RankingType.Challenge, Singleton<RankingManager>.Instance_noneCreate.GetPeriodKeyFromProperty(TableHeader.Enum_RankingType.Challenge));
        // Only a positive PreviousClearTick counts as a best record; a missing item or zero ticks
        // shows the no-record text.
        if (item != null && item.PreviousClearTick > 0)
        {
            var time = new TimeSpan(item.PreviousClearTick);
            this.labelBestRecording.text = string.Format("[FE9D72]{0}[-] {1}", I2.Loc.LocalizationManager.GetTermTranslation("TimeAttack_BestRecord"), Singleton<GlobalData>.Instance.GetChallengeRecordTime(time));
        }
        else
        {
            this.labelBestRecording.text = I2.Loc.LocalizationManager.GetTermTranslation("TImeAttack_RecordNone");
        }
    }

    /// <summary>
    /// Keeps the challenge rank property with the highest periodNumber and stores its number and
    /// end date. Because m_period starts at 0, periods of 0 or less are ignored, and m_date keeps
    /// its earlier value if none qualifies.
    /// </summary>
    private void SetMDate()
    {
        var list = Singleton<RankingManager>.Instance.GetRankProperty();

        this.m_period = 0;

        NetworkCommon.RankProperty last;

        int i = 0, max = list.Count;
        for (; i < max; ++i)
        {
            if(list[i].rankType == TableHeader.Enum_RankingType.Challenge)
            {
                if(list[i].periodNumber > this.m_period)
                {
                    last = list[i];

                    this.m_period = last.periodNumber;
                    this.m_date = new DateTime(last.endDateTicks);
                }
            }
        }
    }

    IEnumerator StatusTimer()
    {
        // The user's item is read once when the coroutine starts; a newer item only shows after
        // SetData restarts the timer.
        RankUserItem my_data = Singleton<RankingManager>.Instance.GetMyItem(TableHeader.Enum_RankingType.Challenge, Singleton<RankingManager>.Instance.GetPeriodKeyFromProperty(TableHeader.Enum_RankingType.Challenge));
        while (true)
        {
            if (this.m_date != new DateTime() && this.labelResetAfter != null)
            {
                TimeSpan diff = new TimeSpan(this.m_date.Ticks - Singleton<GlobalData>.Instance.GetServerTime().Ticks);
                // Past the period end the countdown clamps to zero instead of showing a negative
                // time.
                if (diff.TotalSeconds <= 0)
                {
                    this.labelResetAfter.text = I2.Loc.LocalizationManager.GetTermTranslation("RankingChallenge_Popup_ResetAfter") + " " + Singleton<GlobalData>.Instance.GetChallengeRecordTime(new TimeSpan(0));
                }
                else
                {
                    this.labelResetAfter.text = I2.Loc.LocalizationManager.GetTermTranslation("RankingChallenge_Popup_ResetAfter") + " " + Singleton<GlobalData>.Instance.GetChallengeRecordTime(diff);
                }
            }

            if (this.m_bRanking && my_data != null)
            {
                // Elapsed time is server time minus the item's start ticks. A missing start (0 or
                // less) or a start in the future switches back to the none state.
                TimeSpan diff = new TimeSpan(Singleton<GlobalData>.Instance.GetServerTime().Ticks - my_data.GetStartTimeTicks());
                if (my_data.GetStartTimeTicks() <= 0 || diff.TotalSeconds <= 0)
                {
                    this.objRecordNone.SetActive(true);
                    this.objRecording.SetActive(false);
                }
                else
                {
                    this.objRecordNone.SetActive(false);
                    this.objRecording.SetActive(true);

                    if (this.labelTimer != null)
                    {
                        this.labelTimer.text = string.Format("[FE9D72]{0}[-] {1}", I2.Loc.LocalizationManager.GetTermTranslation("TimeAttackInfo_MyStatus"), Singleton<GlobalData>.Instance.GetChallengeRecordTime(diff));
                    }
                }
            }

            // Yields one frame, so both labels refresh every frame until the coroutine is stopped.
            yield return null;
        }
    }
}
