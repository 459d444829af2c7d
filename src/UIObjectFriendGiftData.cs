using System;
using UnityEngine;

/// <summary>
/// One row of the coin picker: the friend's name and a check box. Toggling it tells the picker,
/// through the callback it set, whether the row is now checked.
/// </summary>
public class UIObjectFriendGiftData : MonoBehaviour
{
	[SerializeField] private UILabel labelName;
	[SerializeField] private GameObject btnCheck;
	[SerializeField] private GameObject objChecked;

	private static Action<bool> s_toggleCallback;

	private UIObjectSendGift.FriendGiftData m_data;

	public static void SetToggleCallback(Action<bool> callback)
	{
		s_toggleCallback = callback;
	}

	private void Awake()
	{
		UIEventListener.Get(btnCheck).onClick = OnClickBtn;
	}

	public void SetData(UIObjectSendGift.FriendGiftData data)
	{
		m_data = data;
		labelName.text = data.nick;
		UpdateCheckState();
	}

	public void UpdateCheckState()
	{
		objChecked.SetActive(m_data != null && m_data.is_Checked);
	}

	public void Clear()
	{
		m_data = null;
		labelName.text = string.Empty;
		UpdateCheckState();
	}

	private void OnClickBtn(GameObject obj)
	{
		if (m_data == null)
			return;

		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
		m_data.is_Checked = !m_data.is_Checked;
		UpdateCheckState();
		Utility.SafeInvoke(s_toggleCallback, m_data.is_Checked);
	}
}
