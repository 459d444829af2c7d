/*
 * First-purchase popup that shows either a reward claim button or a shop button, plus an image
 * downloaded from a URL built from a configured image ID. Claiming sends a request; when the
 * server reports success, the popup closes and shows the gained items. The shop button switches
 * the main menu to the shop. m_url tracks the download still in flight, so OnOut can clear it.
 */
using UnityEngine;
using NetworkCommon;
using TableHeader;

public class PanelPopupFirstPurchase : UINetPopupPanel
{
    #region UNITY_IN_INSPECTOR
    [SerializeField]
    GameObject btnReward;
    [SerializeField]
    GameObject btnClose;
    [SerializeField]
    GameObject btnShop;
    [SerializeField]
    UITexture texImage;
    #endregion
    /// <summary>
    /// Non-empty only while an image download is pending; the download callback and OnOut both
    /// reset it to empty.
    /// </summary>
    string m_url;
    
    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();

        UIEventListener.Get(btnReward).onClick = OnClickBtn;
        UIEventListener.Get(btnClose).onClick = OnClickBtn;
        UIEventListener.Get(btnShop).onClick = OnClickBtn;
    }
    
    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        CheckUIState();
		// Hidden until the download succeeds, so a failed or missing image leaves no empty frame.
		texImage.gameObject.SetActive(false);
        var id = TableManager.Instance.GetConfigValue<string>("FirstPurchaseImgID");
        // With no configured ID, no download starts and the image stays hidden.
        if (!string.IsNullOrEmpty(id))
        {
            m_url = string.Format("{0}{1}", UrlData.GetFirstPurchaseUrl(), id);
			MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_url, OnWWWCallback);
		}
        else
        {
            m_url = string.Empty;
        }
    }

    protected override void OnOut()
    {
        base.OnOut();

        // Only an unfinished download is cleared here; after the callback has run, m_url is
        // already empty.
        if (!string.IsNullOrEmpty(m_url))
        {
            MonoSingleton<WWWManager>.Instance.Clear(m_url);
            m_url = string.Empty;
        }
    }

    protected override void OnEventEscape()
    {
        if (btnClose.activeInHierarchy)
        {
            OnClickBtn(btnClose);
        }
    }

    void CheckUIState()
    {
        // Exactly one of the two buttons is shown: the reward button when a reward is waiting,
        // otherwise the shop button.
        btnReward.SetActive(Singleton<GlobalData>.Instance.HaveFristPurchaseReward);
        btnShop.SetActive(!btnReward.activeSelf);
    }

    #region EVENT_HANDLER
    void OnWWWCallback(WWWManager.WWWObject data)
    {
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
			texImage.gameObject.SetActive(true);
            texImage.mainTexture = data.www.texture;
            m_url = string.Empty;
        }
        else
        {
            MonoSingleton<WWWManager>.Instance.Clear(m_url);
            m_url = string.Empty;
        }
    }

    void OnClickBtn(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
        if(obj == btnClose)
        {
            Out();
        }
        else if(obj == btnReward)
        {
            Singleton<GameObjectNetworkFrame>.Instance.RequestRecieveFirstPurchaseReward();
        }
        else if(obj == btnShop)
        {
            // The menu changes only when it isn't already the shop; the popup closes either way.
            if (UIObjectMenu.GetMenuType() != UIObjectMenu.ActType.Shop)
            {
                UIObjectMenu.ChangeBaseState(UIObjectMenu.ActType.Shop);
            }
            Out();
        }
    }
    #endregion

    #region NETWORK
    [ProtocolMethod((Nettention.Proud.RmiID)1505, eMethodSequence.Third)]
    private void OnRequestRecieveFirstPurchaseReward(Pack_RecvFirstPurchaseRewardResult recv)
    {
        if (recv.errCode == ErrCode.Success)
        {
            Out();
            Singleton<GlobalData>.Instance.ShowPopupGainedItemStatus(recv.updatePlayerStat, recv.updateItemAmount, recv.paybackInfos);
        }
    }
    #endregion
}    
