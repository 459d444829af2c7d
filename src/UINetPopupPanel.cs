/*
 * Panel base that creates its message listener once, whichever of Awake or OnIn comes first, adds
 * it on every In and removes it when the panel goes out or is destroyed.
 */
using UnityEngine;
using NetworkCommon;

public class UINetPopupPanel : UIPopupPanel, IMessageListener
{
	public MessageListener Listener { get; private set; }

	private bool m_isAwaken = false;

	void Awake()
	{
		CheckAwake();
	}

	void CheckAwake()
	{
		if (m_isAwaken) return;
		m_isAwaken = true;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
		Listener = new MessageListener(this);
		Listener.RemoveListener();
	}

	protected override void OnIn(bool isFirstCall)
	{
		CheckAwake();
		base.OnIn(isFirstCall);
		Listener.AddListener();
	}

	protected override void ReleaseHandler()
	{
		if (Listener != null)
			Listener.RemoveListener();
	}
}
