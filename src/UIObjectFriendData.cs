using System;
using UnityEngine;

/// <summary>
/// One row of the invite list: picture, name and an invite button while the friend can still be
/// invited. The invite goes to the callback the open list set.
/// </summary>
public class UIObjectFriendData : MonoBehaviour
{
	[SerializeField] private UILabel labelName;
	[SerializeField] private UITexture texPhoto;
	[SerializeField] private GameObject btnInvite;
	[SerializeField] private GameObject objInvited;

	private static Action<string> s_callback;

	private PanelPopupInviteFriends.FriendData m_data;

	public static void SetCallback(Action<string> callback)
	{
		s_callback = callback;
	}

	private void Awake()
	{
		UIEventListener.Get(btnInvite).onClick = OnClickBtn;
	}

	public string GetID()
	{
		return m_data == null ? null : m_data.id;
	}

	public void SetData(PanelPopupInviteFriends.FriendData data)
	{
		m_data = data;
		UpdateData();
	}

	public void UpdateData()
	{
		if (m_data == null)
			return;

		labelName.text = m_data.name;
		texPhoto.gameObject.SetActive(m_data.tex != null);
		texPhoto.mainTexture = m_data.tex;
		btnInvite.SetActive(m_data.is_sendable);
		objInvited.SetActive(!m_data.is_sendable);
	}

	public void Clear()
	{
		texPhoto.mainTexture = null;
	}

	private void OnClickBtn(GameObject obj)
	{
		if (m_data != null)
		{
			MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
			Utility.SafeInvoke(s_callback, m_data.id);
		}
	}
}
