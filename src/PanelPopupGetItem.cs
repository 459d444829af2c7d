/*
 * Popup showing one gained item or player stat under a title, closed by its button or by escape.
 */
using UnityEngine;

public class PanelPopupGetItem : UIPopupPanel
{
	#region UNITY_IN_INSPECTOR
	[SerializeField]
	GameObject btnClose;

	[SerializeField]
	UILabel labelTitle;

	[SerializeField]
	UIObjectGetItemData scriptItemInfo;
	#endregion

	bool m_isAwaken;

	void Awake()
	{
		OnAwaken();
	}

	/// <summary>
	/// The m_isAwaken guard lets SetData register the close listener even when called before Awake,
	/// and adds the listener only once.
	/// </summary>
	void OnAwaken()
	{
		if (m_isAwaken)
		{ return; }

		UIEventListener.Get(btnClose).onClick = OnClickBtn;
		m_isAwaken = true;
	}

	public void SetData(CommonDefines.EPlayerStat type, int amount)
	{
		OnAwaken();
		scriptItemInfo.Activate(type, amount);
	}

	public void SetData(int item_id, int amount)
	{
		OnAwaken();
		scriptItemInfo.Activate(item_id, amount);
	}

	/// <summary>
	/// Doesn't need OnAwaken, since it only sets the label text.
	/// </summary>
	public void SetTitle(string title)
	{
		labelTitle.text = title;
	}

	#region VIRTUAL
	protected override void OnOut()
	{ base.OnOut(); }

	protected override void OnEventEscape()
	{
		if (btnClose.activeInHierarchy)
		{
			OnClickBtn(btnClose);
		}
	}
	#endregion

	#region EVENT_HANDLER
	void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
		if (obj == btnClose)
		{
			Out();
		}
	}
	#endregion
}
