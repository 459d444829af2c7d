using UnityEngine;

/// <summary>
/// Lobby panel to choose a game mode; shows how many social friends are online.
/// </summary>
public class PanelModeSelect : UIPopupPanel
{
	[SerializeField] private UILabel labelOnlineCount;

	public void UpdateOnlineCount()
	{
		labelOnlineCount.text = Singleton<FriendVsManager>.Instance.OnlineCount.ToString();
	}
}
