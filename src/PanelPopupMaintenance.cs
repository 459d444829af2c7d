using System;
using UnityEngine;

/// <summary>
/// The servers are under maintenance until the time shown: the player plays offline, or goes on
/// and tries to connect. The answer goes to the callback given to Show once the popup is closed.
/// </summary>
public class PanelPopupMaintenance : UIPopupPanel
{
	[SerializeField]
	private UILabel labelEndTime;
	[SerializeField]
	private GameObject btnOffline;
	[SerializeField]
	private GameObject btnRetry;

	private Action<bool> m_callback;

	private void Awake()
	{
		UIEventListener.Get(btnOffline).onClick = OnClickBtn;
		UIEventListener.Get(btnRetry).onClick = OnClickBtn;
	}

	public void Show(DateTime endTime, Action<bool> callback)
	{
		m_callback = callback;
		labelEndTime.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Maintenance_EndTime"), endTime);
		UIPopupPanelManager.PlayPopup(this);
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();

		Action<bool> callback = m_callback;
		m_callback = null;
		Out();
		Utility.SafeInvoke(callback, btn == btnOffline);
	}
}
