using TableHeader;

/// <summary>
/// The cash shop over the game, opened when an item costs more cash than the player has.
/// </summary>
public class PanelPopupShopCashIngame : PanelPopupShop
{
	protected override void OnIn(bool isFirstCall)
	{
		m_category = Enum_ShopCategoryType.Cash;
		m_isPopup = true;
		base.OnIn(isFirstCall);
	}
}
