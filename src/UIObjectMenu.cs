using UnityEngine;
using TableHeader;
using NetworkCommon;

/// <summary>
/// The lobby's bottom menu: which page is the base state (home or shop), and a button for each lobby
/// popup. It shows the mode panel and fills the item bar, the profile page and the challenge record,
/// again each time the player's record comes.
/// </summary>
public class UIObjectMenu : MonoBehaviour, IMessageListener
{
	public enum ActType
	{
		Home,
		Shop,
	}

	static ActType s_menuType = ActType.Home;

	[SerializeField] private UIObjectProfile scriptItemBar;
	[SerializeField] private UIObjectProfileOffline scriptItemBarOffline;
	[SerializeField] private UIObjectProfileData scriptProfileData;
	[SerializeField] private UIObjectTimeRecord scriptTimeRecord;

	[SerializeField] private GameObject btnShop;
	[SerializeField] private GameObject btnRewardCenter;
	[SerializeField] private GameObject btnOfferwallCenter;
	[SerializeField] private GameObject btnVideoCenter;
	[SerializeField] private GameObject btnFirstPurchase;
	[SerializeField] private GameObject btnVsFriend;
	[SerializeField] private GameObject btnInviteFriends;
	[SerializeField] private GameObject btnFacebookGift;
	[SerializeField] private GameObject btnMailBox;
	[SerializeField] private GameObject btnReset;

	public MessageListener Listener { get; private set; }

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

	private void Start()
	{
		GameObject[] buttons = { btnShop, btnRewardCenter, btnOfferwallCenter, btnVideoCenter, btnFirstPurchase, btnVsFriend, btnInviteFriends, btnFacebookGift, btnMailBox, btnReset };
		for (int i = 0; i < buttons.Length; i++)
			UIEventListener.Get(buttons[i]).onClick = OnClickBtn;

		s_menuType = ActType.Home;
		Listener = new MessageListener(this);
		UIPopupPanelManager.Play(Singleton<PopupUI>.Instance.GetPanel("PanelModeSelect"));
		UpdateData();
	}

	private void OnDestroy()
	{
		if (Listener != null)
			Listener.RemoveListener();
	}

	/// <summary>
	/// Online the item bar shows the player's goods; offline the offline bar shows the stamina.
	/// </summary>
	private void UpdateData()
	{
		UserData user = Singleton<UserManager>.Instance.LocalUser;
		bool online = Singleton<GlobalData>.Instance.IsNetPlay();
		scriptItemBar.gameObject.SetActive(online);
		scriptItemBarOffline.gameObject.SetActive(!online);
		if (online)
			scriptItemBar.SetData(user);
		else
			scriptItemBarOffline.SetData(user);
		scriptProfileData.SetData(user);
		scriptTimeRecord.SetData();
	}

	[ProtocolMethod(1301, eMethodSequence.Second)]
	[MethodParameter(ePackableArgumentType.InternalBuffer)]
	private void OnLocalPlayerData()
	{
		UpdateData();
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		if (btn == btnShop)
		{
			ChangeBaseState(ActType.Shop);
		}
		else if (btn == btnReset)
		{
			// A reset bought clears the record, so it is shown again.
			PanelPopupReset popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupReset>("PanelPopupReset");
			popup.SetData(scriptTimeRecord.SetData);
			UIPopupPanelManager.PlayPopup(popup);
		}
		else
		{
			string name = "PanelPopupMailBox";
			if (btn == btnRewardCenter)
				name = "PanelPopupRewardCenter";
			else if (btn == btnOfferwallCenter)
				name = "PanelPopupRewardCenterOfferwall";
			else if (btn == btnVideoCenter)
				name = "PanelPopupRewardCenterOfferwall2";
			else if (btn == btnFirstPurchase)
				name = "PanelPopupFirstPurchase";
			else if (btn == btnVsFriend)
				name = "PanelPopupVsFriend";
			else if (btn == btnInviteFriends)
				name = "PanelPopupInviteFriends";
			else if (btn == btnFacebookGift)
				name = "PanelPopupFacebookGift";
			UIPopupPanelManager.PlayPopup(Singleton<PopupUI>.Instance.GetPanel(name));
		}
	}
}
