/// <summary>
/// The cash shop over the game, opened when an item costs more cash than the player has.
/// </summary>
public class PanelPopupShopCashIngame : UIPopupPanel
{
}
