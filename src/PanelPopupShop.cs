using UnityEngine;
using System.Collections.Generic;
using TableHeader;

/// <summary>
/// The shop: the entries of one category (chips, cash, hearts, tickets). Opened over the current
/// screen by the currency buttons, or as the menu's shop page.
/// </summary>
public class PanelPopupShop : UINetPopupPanel
{
	[SerializeField] private GameObject btnClose;
	[SerializeField] private UILabel labelTitle;
	[SerializeField] private UIObjectShopItem[] scriptItems;

	protected Enum_ShopCategoryType m_category;
	protected bool m_isPopup;

	protected override void OnAwake()
	{
		base.OnAwake();

		UIEventListener.Get(btnClose).onClick = OnClickBtn;
	}

	/// <summary>
	/// isPopup: opened over another screen, which it goes back to on close; otherwise it is the
	/// menu's shop page and closing it returns the menu home.
	/// </summary>
	public void Show(Enum_ShopCategoryType category, bool isPopup)
	{
		m_category = category;
		m_isPopup = isPopup;
		UIPopupPanelManager.PlayPopup(this);
	}

	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn(isFirstCall);

		labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("Category" + m_category);

		// Entries beyond the slots are not shown; unused slots are hidden.
		List<TableHeader_Store_New4> list = TableManager.Instance.GetShopItems(m_category);
		for (int i = 0; i < scriptItems.Length; ++i)
		{
			bool show = i < list.Count;
			scriptItems[i].gameObject.SetActive(show);
			if (show)
				scriptItems[i].Activate(list[i], Singleton<TableManager>.Instance.GetItemDetailData<TableHeader_ItemBase>(list[i].ItemTableID));
		}
	}

	protected override void OnOut()
	{
		base.OnOut();

		if (!m_isPopup && UIObjectMenu.GetMenuType() == UIObjectMenu.ActType.Shop)
			UIObjectMenu.ChangeBaseState(UIObjectMenu.ActType.Home);
	}

	protected override void OnEventEscape()
	{
		if (btnClose.activeInHierarchy)
			OnClickBtn(btnClose);
	}

	void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		if (btn == btnClose)
			Out();
	}
}
