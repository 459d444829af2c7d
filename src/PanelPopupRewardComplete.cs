/*
 * Shows a reward-complete popup whose amount depends on the reward type passed to SetData before
 * it opens. For SuccessiveVideo, OnIn reads the progressive-video reward for the current
 * SequenceID and switches the icon and caption to cash when that reward has no chips. Every other
 * type reads the reward-center row for the type, and OnOut resets the type to None.
 */
using UnityEngine;
using NetworkCommon;

public class PanelPopupRewardComplete : UIPopupPanelAttach
{
    [SerializeField] private GameObject btnOk;
    [SerializeField] private UILabel labelCoin;
    [SerializeField] private UISprite sprCoin;
    [SerializeField] private GameObject labelCoinText;
    [SerializeField] private GameObject labelCashText;

    private PeriodRewardManager.RewardType m_rewardType;

    #region UIRoot

    protected override void OnAwake()
    {
        base.OnAwake();

        UIEventListener.Get(btnOk).onClick = OnClickBtn;
    }

    public void SetData(PeriodRewardManager.RewardType type)
    {
        m_rewardType = type;
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        sprCoin.spriteName = "IconRewardCoin";
        labelCoinText.SetActive(true);
        labelCashText.SetActive(false);

        if (PeriodRewardManager.RewardType.SuccessiveVideo == m_rewardType)
        {
            // This table is keyed by SequenceID itself, while SetButton labels slot i with row
            // i+1. So SequenceID n selects the row shown on slot n-1; for example, 3 gives slot
            // 2's reward.
            TableHeader.TableHeader_ProgressiveVideoAds table = TableManager.GetData<TableHeader.TableHeader_ProgressiveVideoAds>(TableManager.TableType.ProgressiveVideoAds, GlobalData.Instance.SequenceID());
            var _Reward = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, table.RewardID);

            if (0 < _Reward.Chip)
            {
                labelCoin.text = string.Format("{0:#,0}", _Reward.Chip);
            }
            else
            {
                labelCoin.text = string.Format("{0:#,0}", _Reward.Cash);
                sprCoin.spriteName = "IconRewardCash";
                labelCoinText.SetActive(false);
                labelCashText.SetActive(true);
            }
        }
        else
        {
            // Every other type goes through RewardCenterKey and RewardCenter_New, using the enum's
            // name as the key, and always shows chips.
            var _keyData = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, m_rewardType.ToString());
            var _rewardCenter = TableManager.GetData<TableHeader.TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, _keyData.RewardCenterID);
            var _Reward = TableManager.GetData<TableHeader.TableHeader_Reward>(TableManager.TableType.Reward, _rewardCenter.RewardID);

            labelCoin.text = string.Format("{0:#,0}", _Reward.Chip);
        }

        UIObjectProfile script = GetAttachedScript<UIObjectProfile>("ItemBarMain");
        if (null != script)
            script.SetData(UserManager.Instance.LocalUser);
    }

    protected override void OnOut()
    {
        base.OnOut();

        // Because of this reset, an opening without a preceding SetData takes the table path with
        // None as the key.
        m_rewardType = PeriodRewardManager.RewardType.None;
    }

    protected override void OnEventEscape()
    {
        // Escape acts like OK, but only while the button is active in the hierarchy.
        if (true == btnOk.activeInHierarchy)
        {
            OnClickBtn(btnOk);
        }
    }

    private void OnClickBtn(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE(null);

        if (btn == btnOk)
        {
            Out();
        }
    }
}
#endregion
