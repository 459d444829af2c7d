using UnityEngine;

/// <summary>
/// The profile of a player of the match (the local player's or the rival's), opened from the HUD.
/// </summary>
public class PanelPopupProfile : UIPopupPanel
{
	[SerializeField] UILabel labelName;
	[SerializeField] UILabel labelLevel;

	public void Show(bool is_mine)
	{
		UserManager users = Singleton<UserManager>.Instance;
		Player player = is_mine ? users.LocalUser.playerData : users.RivalUser.playerData;
		labelName.text = player.NickName;
		labelLevel.text = player.Level.ToString();
		UIPopupPanelManager.PlayPopup(this);
	}
}
