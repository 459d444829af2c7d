using UnityEngine;
using NetworkCommon;

/// <summary>
/// The mail box popup; its coin picker (UIObjectSendGift) is opened to send or to ask for chips, and
/// shows each page of friends as the server sends it.
/// </summary>
public class PanelPopupMailBox : UINetPopupPanel
{
	public enum SendType
	{
		None,
		SendCoins,
		RequestCoins,
	}

	[SerializeField] private UIObjectSendGift scriptSendGift;
	[SerializeField] private GameObject btnSendCoins;
	[SerializeField] private GameObject btnRequestCoins;
	[SerializeField] private GameObject btnClose;

	protected override void OnAwake()
	{
		base.OnAwake();
		UIEventListener.Get(btnSendCoins).onClick = OnClickBtn;
		UIEventListener.Get(btnRequestCoins).onClick = OnClickBtn;
		UIEventListener.Get(btnClose).onClick = OnClickBtn;
	}

	protected override void OnOut()
	{
		base.OnOut();
		scriptSendGift.Activate(SendType.None);
	}

	protected override void OnEventEscape()
	{
		OnClickBtn(btnClose);
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		if (btn == btnSendCoins)
			scriptSendGift.Activate(SendType.SendCoins);
		else if (btn == btnRequestCoins)
			scriptSendGift.Activate(SendType.RequestCoins);
		else
			Out();
	}

	[ProtocolMethod(app.PID._C2S_REP_FRIENDS_INFO_IN_PAGE, eMethodSequence.Second)]
	private void OnRequestSocialFriendInfoInPage(Pack_SocialFriendInfoInPage packet)
	{
		// An empty page would only be asked for again.
		if (scriptSendGift.IsActivated() && Singleton<FriendVsManager>.Instance.GetFriendDataInPage(packet.i16PageNum) != null)
			scriptSendGift.CheckPageData(packet.i16PageNum);
	}
}
