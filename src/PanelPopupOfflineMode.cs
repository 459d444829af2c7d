using UnityEngine;

/// <summary>
/// The servers cannot be reached: the player restarts in offline mode or tries again. The hidden
/// label's dots tell which check failed.
/// </summary>
public class PanelPopupOfflineMode : UIPopupPanel
{
	[SerializeField]
	private UILabel labelHidden;
	[SerializeField]
	private GameObject btnOffline;
	[SerializeField]
	private GameObject btnRetry;

	private void Awake()
	{
		UIEventListener.Get(btnOffline).onClick = OnClickBtn;
		UIEventListener.Get(btnRetry).onClick = OnClickBtn;
	}

	public void SetHiddenLabel(string text)
	{
		labelHidden.text = text;
	}

	protected override void OnIn(bool isFirstCall)
	{
		// Other failures of the same start do not open it a second time.
		Singleton<GlobalData>.Instance.show_offlinepopup = true;
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();

		Singleton<GlobalData>.Instance.show_offlinepopup = false;
		BasePhase.ResetApplication();
		// Set after the reset, as TitleScript does: InitScene keeps Offline and takes the offline path.
		if (btn == btnOffline)
			Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.Offline;
	}
}
