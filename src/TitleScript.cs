/*
 * Title panel that shows the login and offline buttons, a blocking wait overlay with an animated
 * connecting label, and a download progress bar. Other code drives it through Wait, LoginBtn,
 * OfflineBtn, SetOfflineBtn and UpdateDownloadState, and button clicks start the guest, Facebook
 * or offline flows.
 */
using UnityEngine;
using System.Collections;

public class TitleScript : UIPopupPanel
{
	[SerializeField]
	private GameObject btnFacebookLogin;
	[SerializeField]
	private GameObject btnGuestLogin;
	[SerializeField]
	private GameObject btnOffline;

	[SerializeField]
	private GameObject objWait;
	[SerializeField]
	private UILabel labelWait;
	[SerializeField]
	private UILabel labelDownload;
	[SerializeField]
	private UISprite sprProgress;
	[SerializeField]
	private GameObject objProgress;

	bool m_bClick;

	private void Awake()
	{
		Utility.ScreenSleepTimeOut(false);
		// All three buttons share OnClickBtn, which tells them apart by comparing the clicked
		// object.
		UIEventListener.Get(btnFacebookLogin).onClick = OnClickBtn;
		UIEventListener.Get(btnGuestLogin).onClick = OnClickBtn;
		UIEventListener.Get(btnOffline).onClick = OnClickBtn;
		sprProgress.fillAmount = 0f;
		objProgress.SetActive(false);
	}

	/// <summary>
	/// The dot animation runs only while the panel is active; StopCoroutine with the same name ends
	/// it on disable.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine("coLabelWait");
	}

	void OnDisable()
	{
		StopCoroutine("coLabelWait");
	}

	void OnDestroy()
	{
		
		CancelInvoke("IvkHideState");
	}

	protected override void OnEventEscape()
	{
		base.OnEventEscape ();

		// The quit prompt appears only while the login buttons are shown.
		if (btnFacebookLogin.activeInHierarchy) {
			BasePhase.PopupQuit (CommonDefines.MessageType.OKCANCEL, I2.Loc.LocalizationManager.GetTermTranslation ("MessageBox_ExitTitle"), I2.Loc.LocalizationManager.GetTermTranslation ("MessageBox_Exit"));
		}
	}

	public void UpdateDownloadState(VersionManager.VersionType type, float rate)
	{
		if (type == VersionManager.VersionType.FINISHED)
		{
			// Cancelling first means repeated FINISHED calls leave only one pending hide, which
			// runs one second after the last call.
			CancelInvoke("IvkHideState");
			Invoke("IvkHideState", 1f);
		}
		else
		{
			objProgress.SetActive(true);
			// rate runs from 0 to 1, as fillAmount does.
			sprProgress.fillAmount = rate;
		}
	}

	private void IvkHideState()
	{
		sprProgress.fillAmount = 0f;
		objProgress.SetActive(false);
	}

	private void PlaySound()
	{
		MonoSingleton<SoundManager>.Instance.PlaySE(AttachedSoundData.SE_TITLE);
		MonoSingleton<SoundManager>.Instance.PlayBGM(AttachedSoundData.BGM_LOBBY);
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE();

		if (btn == btnGuestLogin)
		{
			MonoSingleton<Authenticator>.Instance.ConnectPing(true);
		}
		else if (btn == btnFacebookLogin)
		{
			Singleton<FacebookInterface>.Instance.Login();
		}
		else if(btn == btnOffline)
		{
			// m_bClick blocks repeated offline clicks until SetOfflineBtn clears it.
			if(!m_bClick)
			{
				m_bClick = true;
				BasePhase.ResetApplication();
				Singleton<GlobalData>.Instance.game_mode = CommonDefines.GameMode.Offline;
			}
		}
	}
	/// <summary>
	/// 서버에 data 요청이 있을 때, 처리 끝날 때 까지 block
	/// </summary>
	/// <param name="enabled"></param>
	public void Wait(bool enabled)
	{
		objWait.SetActive(enabled);
		labelWait.gameObject.SetActive(enabled);
	}

	/// <summary>
	/// 로그인 버튼 enable
	/// </summary>
	/// <param name="enabled"></param>
	public void LoginBtn(bool enabled)
	{
		btnFacebookLogin.SetActive(enabled);
		btnGuestLogin.SetActive(enabled);
	}

	public void SetOfflineBtn()
	{
		m_bClick = false;
	}
	
	public void OfflineBtn(bool enabled)
	{
		btnOffline.SetActive(enabled);
	}

	private IEnumerator coLabelWait()
	{
		string connect = I2.Loc.LocalizationManager.GetTermTranslation("Network_Connect");
		string[] dots = new string[3] { ".", "..", "..." };
		int index = 0;
		while(true)
		{
			labelWait.text = connect + dots[index];
			yield return new WaitForSeconds(1f);
			index++;
			// The index cycles 0, 1, 2, 0, so the label reads the connect text plus one, two or
			// three dots, changing each second.
			if (2 < index)
				index = 0;
		}
	}
}
