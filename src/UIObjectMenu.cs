using UnityEngine;
using TableHeader;

/// <summary>
/// The lobby's bottom menu: which page is the base state (home or shop).
/// </summary>
public class UIObjectMenu : MonoBehaviour
{
	public enum ActType
	{
		Home,
		Shop,
	}

	static ActType s_menuType = ActType.Home;

	public static ActType GetMenuType()
	{
		return s_menuType;
	}

	/// <summary>
	/// The shop page opens on the chip tab; closing it brings the menu back home.
	/// </summary>
	public static void ChangeBaseState(ActType type)
	{
		s_menuType = type;
		if (type == ActType.Shop)
		{
			PanelPopupShop panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShop>("PanelShopBack");
			panel.Show(Enum_ShopCategoryType.Chip, false);
		}
	}
}
