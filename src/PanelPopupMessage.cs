using UnityEngine;

/// <summary>
/// Message box with an OK button, or OK and CANCEL. The chosen button's callback runs once the
/// popup has closed.
/// </summary>
public class PanelPopupMessage : UIPopupPanel
{
	#region UNITY_IN_INSPECTOR
	[SerializeField]
	UILabel labelTitle;

	[SerializeField]
	UILabel labelMessage;

	[SerializeField]
	GameObject btnOK;

	[SerializeField]
	GameObject btnCancel;
	#endregion

	bool m_isAwaken;
	CommonDefines.MessageType m_type;
	System.Action m_callbackOK;
	System.Action m_callbackCancel;
	System.Action m_callbackClose;

	void Awake()
	{
		OnAwaken();
	}

	// SetData can come before Awake on an inactive object.
	void OnAwaken()
	{
		if (m_isAwaken) return;

		UIEventListener.Get(btnOK).onClick = OnClickBtn;
		UIEventListener.Get(btnCancel).onClick = OnClickBtn;
		m_isAwaken = true;
	}

	public void SetData(CommonDefines.MessageType type, string message, System.Action callbackOK = null)
	{
		SetData(type, null, message, callbackOK);
	}

	public void SetData(CommonDefines.MessageType type, string title, string message, System.Action callbackOK = null, System.Action callbackCancel = null)
	{
		OnAwaken();

		m_type = type;
		m_callbackOK = callbackOK;
		m_callbackCancel = callbackCancel;
		m_callbackClose = null;

		labelTitle.gameObject.SetActive(string.IsNullOrEmpty(title) == false);
		labelTitle.text = title;
		labelMessage.text = message;
		btnCancel.SetActive(type == CommonDefines.MessageType.OKCANCEL);
	}

	#region VIRTUAL
	protected override void OnEventEscape()
	{
		// Back means CANCEL when there is one, else OK.
		OnClickBtn(m_type == CommonDefines.MessageType.OKCANCEL ? btnCancel : btnOK);
	}

	protected override void OnStopPanel()
	{
		base.OnStopPanel();

		System.Action callback = m_callbackClose;
		m_callbackClose = null;
		Utility.SafeInvoke(callback);
	}
	#endregion

	#region EVENT_HANDLER
	void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);

		m_callbackClose = (obj == btnCancel) ? m_callbackCancel : m_callbackOK;
		Out();
	}
	#endregion
}
