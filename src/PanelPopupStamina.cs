/*
 * Offers one store entry chosen by a config value. OnIn shows its amount and cash price, and the
 * buy button sends a purchase request for it. The popup closes itself only when a successful
 * purchase reply for that same entry arrives.
 */
using UnityEngine;
using NetworkCommon;
using TableHeader;

/// <summary>
/// Offers the heart refill pack of the shop (config StaminaPopupStoreId) when hearts run short.
/// </summary>
public class PanelPopupStamina : UINetPopupPanel
{
	[SerializeField] private GameObject btnBuy;
	[SerializeField] private GameObject btnClose;
	[SerializeField] private UILabel labelAmount;
	[SerializeField] private UILabel labelPrice;

	/// <summary>
	/// Read from the config on each call, so the display, the request and the reply check all use
	/// the current value.
	/// </summary>
	public static int GetStoreID()
	{
		return Singleton<TableManager>.Instance.GetConfigValue<int>("StaminaPopupStoreId");
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		UIEventListener.Get(btnBuy).onClick = OnClickBtn;
		UIEventListener.Get(btnClose).onClick = OnClickBtn;
	}

	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn(isFirstCall);

		TableHeader_Store_New4 data = TableManager.GetData<TableHeader_Store_New4>(TableManager.TableType.Store_New4, GetStoreID());
		labelAmount.text = string.Format("+{0}", data.Amount);
		labelPrice.text = string.Format("{0:#,0}", data.Cash);
	}

	protected override void OnEventEscape()
	{
		// Back does nothing while the close button is hidden.
		if (btnClose.activeInHierarchy)
			OnClickBtn(btnClose);
	}

	void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		if (btn == btnBuy)
			Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(GetStoreID(), string.Empty);
		else if (btn == btnClose)
			Out();
	}

	[ProtocolMethod(RmiProtocol.ServerToClientS2C_PurchaseItem, eMethodSequence.Sixth)]
	private void OnPurchaseItemResult(Pack_PurchaseItems recv_packet)
	{
		// Failed purchases, or purchases of other entries, leave the popup open.
		if (recv_packet.errCode == ErrCode.Success && recv_packet.shopID == GetStoreID())
			Out();
	}
}
