using UnityEngine;
using NetworkCommon;
using TableHeader;

/// <summary>
/// One shop entry: amount, name and price, and a buy button. Store products go through billing,
/// the rest are bought from the server with chips or cash.
/// </summary>
public class UIObjectShopItem : MonoBehaviour
{
	[SerializeField] private UILabel labelAmount;
	[SerializeField] private UILabel labelName;
	[SerializeField] private UILabel labelPrice;
	[SerializeField] private GameObject btnBuy;

	TableHeader_Store_New4 m_data;

	void Awake()
	{
		UIEventListener.Get(btnBuy).onClick = OnClickBtn;
	}

	/// <summary>
	/// item names the entry; without it only the amount shows.
	/// </summary>
	public void Activate(TableHeader_Store_New4 data, TableHeader_ItemBase item)
	{
		m_data = data;

		labelAmount.text = string.Format("{0:#,0}", data.Amount);
		labelName.text = item != null ? I2.Loc.LocalizationManager.GetTermTranslation(item.ItemDisplayName) : string.Empty;

		if (StaticUtil.IsIAP(data.ID))
			labelPrice.text = TableManager.GetIAPValue(data);
		else if (data.Cash > 0)
			labelPrice.text = string.Format("{0:#,0}", data.Cash);
		else
			labelPrice.text = string.Format("{0:#,0}", data.Chip);
	}

	void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		if (m_data == null) return;

		if (StaticUtil.IsIAP(m_data.ID))
		{
			// Blocks touches while the store works; the purchase reply or the store releases it.
			Singleton<PopupUI>.Instance.PlayTouchDefence(PopupUI.TOUCH_DEFENCE_TYPE.INAPP);
			InAppManager.Instance.Purchase(m_data.ProductID);
			return;
		}

		// A short balance asks for more instead of sending a request the server would refuse.
		Player player = Singleton<UserManager>.Instance.LocalUser.playerData;
		if (m_data.Cash > player.Cash || m_data.Chip > player.GetDisplayChipValue())
		{
			PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
			panel.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation(m_data.Cash > 0 ? "Shop_NotEnoughCash" : "Shop_NotEnoughChip"));
			UIPopupPanelManager.PlayPopup(panel);
			return;
		}
		Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(m_data.ID, string.Empty);
	}
}
