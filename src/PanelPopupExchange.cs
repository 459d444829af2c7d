/*
 * Offers the cheapest chip shop item that would cover the missing entry fee for a friend match
 * stage. A caller first runs IsExistItemToBuy, which looks up the stage fee and picks the item;
 * only when one is found does it keep the notification data and callback. When the panel is then
 * shown, OnIn reads that data to fill the icons, the fee, the chip balance and the shop item. The
 * callback fires with false when the player closes the panel. After a matching purchase succeeds,
 * it fires with whether chips now cover the fee. OnOut clears all kept state, so the panel must be
 * set up again before each showing.
 */
using UnityEngine;
using System;
using TableHeader;
using NetworkCommon;

public class PanelPopupExchange : UINetPopupPanel
{
	#region UNITY_IN_INSPECTOR
	[SerializeField]
    UIObjectShopItem scriptShopItem;
    [SerializeField]
    AssetImageLoader loaderIconEmblem;
    [SerializeField]
    AssetImageLoader loaderIconBG;
	[SerializeField]
	UILabel labelEntryfee;
    [SerializeField]
    UILabel labelMyChips;

	[SerializeField]
	GameObject btnClose;
	#endregion

	/// <summary>
	/// Called once with the kept notification and a flag telling whether the player can now afford
	/// the entry fee.
	/// </summary>
	System.Action<FriendVsManager.NotiData, bool> m_callback;
    FriendVsManager.NotiData m_data;
	/// <summary>
	/// Shop item chosen by IsExistItemToBuy; OnPurchaseItemResult only reacts to a purchase of this
	/// item's ID.
	/// </summary>
	TableHeader_Store_New4 m_targetItemData;

    // Use this for initialization
    protected override void OnAwake()
    {
		base.OnAwake();

        UIEventListener.Get(btnClose).onClick = OnClickBtn;
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        // Stays int.MaxValue when the stage row is missing, and the fee label then shows that
        // value.
        int fee = int.MaxValue;
        // The key is checked as bingo, then as random; anything else is looked up as a PvP stage,
        // whose icons come from its field shape data rather than the stage row.
        if(TableManager.IsBingoStage(m_data.key_value))
        {
            var tableData = TableManager.GetData<TableHeader_BingoStageData>(TableManager.TableType.BingoStageData, m_data.key_value);
            if (tableData != null)
            {
                loaderIconEmblem.SetUIImage(ResourceManager.ObjType.BgIcon, tableData.EmblemIconName);
                loaderIconBG.SetUIImage(ResourceManager.ObjType.BgIcon, tableData.BGIconName);
                fee = TableManager.GetTotalFee(tableData);
            }
        }
		else if(TableManager.IsRandomStage(m_data.key_value))
		{
			var tableData = TableManager.GetData<TableHeader_RandomStageData>(TableManager.TableType.RandomStageData, m_data.key_value);
			if (tableData != null)
			{
				loaderIconEmblem.SetUIImage(ResourceManager.ObjType.BgIcon, tableData.EmblemIconName);
				loaderIconBG.SetUIImage(ResourceManager.ObjType.BgIcon, tableData.BGIconName);
				fee = TableManager.GetTotalFee(tableData);
			}
		}
		else
        {
			var tableData = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, m_data.key_value);
			if (tableData != null)
            {
				var fieldData = TableManager.Instance.GetFieldShapeData(tableData.FieldDataID);
				if (fieldData != null)
                {
					loaderIconEmblem.SetUIImage(ResourceManager.ObjType.BgIcon, fieldData.EmblemIconName);
					loaderIconBG.SetUIImage(ResourceManager.ObjType.BgIcon, fieldData.BGIconName);	
				}
                fee = TableManager.GetTotalFee(tableData);
            }
        }

		// The n0 format adds group separators and no decimals; for example, 12500 shows as 12,500
		// under an English culture.
		labelEntryfee.text = string.Format("{0:n0}", fee);
        UpdateChips();
        scriptShopItem.Activate(m_targetItemData, null);
    }
    
    /// <summary>
    /// Returns true only when a purchasable chip item exists. It finds the fee with the same
    /// three-way stage lookup as OnIn, and a missing stage row returns false without touching
    /// m_data or m_callback.
    /// </summary>
    public bool IsExistItemToBuy(FriendVsManager.NotiData data, System.Action<FriendVsManager.NotiData, bool> callback)
    {
        int fee = int.MaxValue;
        if(TableManager.IsBingoStage(data.key_value))
        {
            var tableData = TableManager.GetData<TableHeader_BingoStageData>(TableManager.TableType.BingoStageData, data.key_value);
            if (tableData == null)
            {
                return false;
            }
            fee = TableManager.GetTotalFee(tableData);
        }
		else if(TableManager.IsRandomStage(data.key_value))
		{
			var tableData = TableManager.GetData<TableHeader_RandomStageData>(TableManager.TableType.RandomStageData, data.key_value);
			if (tableData == null)
			{
				return false;
			}
			fee = TableManager.GetTotalFee(tableData);
		}
		else
        {
			var tableData = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, data.key_value);
			if (tableData == null)
            {
                return false;
            }
            fee = TableManager.GetTotalFee(tableData);
        }
        
        // Positive when chips fall short; for example, a fee of 5000 with 3200 chips gives 1800. A
        // zero or negative value lets every purchasable item qualify.
        long shortfall = fee - UserManager.Instance.LocalUser.playerData.Chip;
        m_targetItemData = null;
        var list = TableManager.Instance.GetStoreItems(Enum_ItemType.Chip);
        if (list != null)
        {
            // Keeps the smallest Amount that still covers the shortfall. With a shortfall of 1800
            // and items of 1000, 2000 and 5000, 1000 is too small, 2000 is chosen and 5000 is
            // skipped as larger. On equal amounts the later item wins.
            for (int i = 0, size = list.Count; i < size; ++i)
            {
                if (!UserManager.Instance.IsPurchasable(list[i].Key.ID))
                {
                    continue;
                }
                else if (shortfall > list[i].Key.Amount)
                {
                    continue;
                }

                if (m_targetItemData != null)
                {
                    if (list[i].Key.Amount > m_targetItemData.Amount)
                    {
                        continue;
                    }
                }
                m_targetItemData = list[i].Key;
            }
        }
        
        // m_data and m_callback are set only on success, so OnIn depends on a true result.
        if (m_targetItemData != null)
        {
            m_data = data;
            m_callback = callback;
            return true;
        }
        return false;
    }

    protected override void OnOut()
    {
        base.OnOut();
        // State is cleared on every close, so the kept data can't be reused after the panel goes
        // out.
        Clear();
    }

    protected override void OnEventEscape()
    {
        // Escape only acts while the close button is visible, and then behaves like a click on it.
        if (btnClose.activeInHierarchy)
        {
            OnClickBtn(btnClose);
        }
    }

    void Clear()
    {
        m_data = null;
        m_callback = null;
        m_targetItemData = null;
        loaderIconBG.Clear();
        loaderIconEmblem.Clear();
    }

    /// <summary>
    /// True when chips are at least the stage fee; a missing stage row counts as not playable.
    /// </summary>
    bool IsPlayable()
    {
        int fee = int.MaxValue;
        if(TableManager.IsBingoStage(m_data.key_value))
        {
            var tableData = TableManager.GetData<TableHeader_BingoStageData>(TableManager.TableType.BingoStageData, m_data.key_value);
            if (tableData == null)
            {
                return false;
            }
            fee = TableManager.GetTotalFee(tableData);
        }
		else if(TableManager.IsRandomStage(m_data.key_value))
		{
			var tableData = TableManager.GetData<TableHeader_RandomStageData>(TableManager.TableType.RandomStageData, m_data.key_value);
			if (tableData == null)
			{
				return false;
			}
			fee = TableManager.GetTotalFee(tableData);
		}
		else
        {
			var tableData = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, m_data.key_value);
			if (tableData == null)
            {
                return false;
            }
            fee = TableManager.GetTotalFee(tableData);
        }
        
        long shortfall = fee - UserManager.Instance.LocalUser.playerData.Chip;
        if (shortfall > 0)
        {
            return false;
        }
        return true;
    }

    void UpdateChips()
    {
        labelMyChips.text = string.Format("{0:n0}", UserManager.Instance.LocalUser.playerData.Chip);
    }

    #region EVENT_HANDLER
    private void OnClickBtn(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
        if (btn == btnClose)
        {
            // The callback runs before Out because OnOut's Clear nulls m_callback and m_data.
            Utility.SafeInvoke(m_callback, m_data, false);
        }
        Out();
    }
    #endregion

    #region NETWORK
    /// <summary>
    /// Network handler that only refreshes the chip label, so the balance shown follows server
    /// updates while the popup is open.
    /// </summary>
    [ProtocolMethod((Nettention.Proud.RmiID)1301, eMethodSequence.Fourth)]
    private void OnLocalPlayerData()
    {
        UpdateChips();
    }

    [ProtocolMethod(RmiProtocol.ServerToClientS2C_PurchaseItem, eMethodSequence.Sixth)]
    private void OnPurchaseItemResult(Pack_PurchaseItems recv_packet)
    {
        // Failed purchases and purchases of other shop items are ignored, and the popup stays open
        // after those.
        if (recv_packet.errCode == ErrCode.Success && m_targetItemData != null && recv_packet.shopID == m_targetItemData.ID)
        {
            // Playability is checked again against the current chip balance rather than assumed
            // from the purchase.
            Utility.SafeInvoke(m_callback, m_data, IsPlayable());
            Out();
        }
    }
    #endregion
}
