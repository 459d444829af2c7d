using UnityEngine;

/// <summary>
/// The profile of a player of the match (the local player's or the rival's), opened from the HUD.
/// </summary>
public class PanelPopupProfile : UIPopupPanel
{
	[SerializeField] UILabel labelName;
	[SerializeField] UILabel labelLevel;
	[SerializeField] GameObject btnClose;

	void Awake()
	{
		UIEventListener.Get(btnClose).onClick = OnClickBtn;
	}

	public void Show(bool is_mine)
	{
		UserManager users = Singleton<UserManager>.Instance;
		Player player = is_mine ? users.LocalUser.playerData : users.RivalUser.playerData;
		labelName.text = player.NickName;
		labelLevel.text = player.Level.ToString();
		UIPopupPanelManager.PlayPopup(this);
	}

	protected override void OnEventEscape()
	{
		OnClickBtn(btnClose);
	}

	void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
		Out();
	}
}
