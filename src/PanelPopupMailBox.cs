/// <summary>
/// The mail box popup; its coin picker (UIObjectSendGift) is opened to send or to ask for chips.
/// </summary>
public class PanelPopupMailBox : UIPopupPanel
{
	public enum SendType
	{
		None,
		SendCoins,
		RequestCoins,
	}
}
