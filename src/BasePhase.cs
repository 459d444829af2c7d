using UnityEngine;
using UnityEngine.SceneManagement;
using Interface.Event;
using NetworkCommon;

/// <summary>
/// Error and quit popups shared by every phase, and the restart from the first scene.
/// </summary>
public static class BasePhase
{
	public static void ProcessError(string title, string msg)
	{
		ShowMessage(CommonDefines.MessageType.OK, title, msg, null);
	}

	/// <summary>
	/// The connection is lost: the player is told, and OK starts again from the first scene.
	/// </summary>
	public static void ProcessNetError(NetworkState state)
	{
		string title = I2.Loc.LocalizationManager.GetTermTranslation("Network_DisconnectedTitle");
		string msg = I2.Loc.LocalizationManager.GetTermTranslation("MessageBox_TryReconnection");
		ShowMessage(CommonDefines.MessageType.OK, title, msg, ResetApplication);
	}

	/// <summary>
	/// OK ends the application; with OKCANCEL, CANCEL only closes the popup.
	/// </summary>
	public static void PopupQuit(CommonDefines.MessageType type, string title, string msg)
	{
		ShowMessage(type, title, msg, Application.Quit);
	}

	/// <summary>
	/// The client is too old for the servers: OK opens the store page and ends the application.
	/// </summary>
	public static void ToUpdateLandingPage(string title, string msg)
	{
		ShowMessage(CommonDefines.MessageType.OK, title, msg, () =>
		{
			if (!string.IsNullOrEmpty(UrlData.MarketUrl))
				Application.OpenURL(UrlData.MarketUrl);
			Application.Quit();
		});
	}

	/// <summary>
	/// Drops the session, the state the kept singletons hold and the login in progress, then
	/// loads the first scene, which starts everything over.
	/// </summary>
	public static void ResetApplication()
	{
		if (MonoSingleton<Authenticator>.Instance_noneCreate != null)
			MonoSingleton<Authenticator>.Instance.Clear();
		if (MonoSingleton<SessionManager>.Instance_noneCreate != null)
			MonoSingleton<SessionManager>.Instance.Clear();
		// Replies still awaited belong to the scene that goes away.
		if (MonoSingleton<WWWManager>.Instance_noneCreate != null)
			MonoSingleton<WWWManager>.Instance.StopAllCoroutines();
		FacebookInterface.Clear();
		InAppManager.Instance.Clear();
		UIPopupPanelManager.CloseAll();
		Singleton<PopupUI>.Instance.Clear();

		SceneManager.LoadScene(CommonDefines.Scenes.Splash.ToString());
	}

	private static void ShowMessage(CommonDefines.MessageType type, string title, string msg, System.Action callbackOK)
	{
		PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
		panel.SetData(type, title, msg, callbackOK);
		UIPopupPanelManager.PlayPopup(panel);
	}
}
