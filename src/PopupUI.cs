/*
 * Keeps one registry of popup panels per active scene, keyed by name, filled by scanning every
 * UIRoot and, for names not found there, by loading a prefab from Resources under the orthographic
 * root. Each GetPanel call first checks whether the scene changed and, if so, clears and rescans.
 * On top of the registry it drives a loading overlay that blocks touches while any reason bit is
 * set, and two floating network-status popups.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

// 2012.07.09 : 팝업들을 관리해주자
public class PopupUI : Singleton<PopupUI>
{
	/// <summary>
	/// Bit flags combined in m_defence_type; ALL is zero, so it is not a reason of its own:
	/// PlayTouchDefence ignores it and StopTouchDefence treats it as clearing every bit.
	/// </summary>
	public enum TOUCH_DEFENCE_TYPE
	{
		ALL = 0,
		MANUAL = 1 << 0, // loading 이미지 수동 출력에서 터치 제어
		PACKET = 1 << 1, // send recv 마침표.. 응답이 올때까지 터치 제한
		CONNECTION = 1 << 2, // 네트워크 장애시 터치 제한
		INAPP = 1 << 3, // 일시 끊김 복귀 시작 ~ 종료 까지
	};

	bool mIsAwaken = false;
	private Dictionary<string, UIPopupPanel> m_dictPanel = new Dictionary<string, UIPopupPanel>();

	UIRoot m_uiRoot2D;

	private string mSceneName = string.Empty;
	 
	/// <summary>
	/// Runs a full scan only on the first call or after the active scene name changes to a
	/// non-empty new value; among panels with the same object name the last one seen is kept, and
	/// the last root with an orthographic camera becomes the parent for loaded prefabs.
	/// </summary>
	private void InitData()
	{
		if (mIsAwaken == true)
		{
			UnityEngine.SceneManagement.Scene scene = SceneManager.GetActiveScene();
			if ( false == string.IsNullOrEmpty(scene.name) && mSceneName != scene.name )
			{
				Clear();
				mSceneName = scene.name;
			}
			else
			{
				return;
			}			
		}

		mIsAwaken = true;
		mSceneName = SceneManager.GetActiveScene().name;
		m_uiRoot2D = null;

		UIRoot[] listRoot = UnityEngine.Object.FindObjectsOfType<UIRoot>();

		for (int i = 0, j = listRoot.Length; i < j; ++i)
		{
			UIPopupPanel[] listPanel = listRoot[i].GetComponentsInChildren<UIPopupPanel>(true);
			for (int panelIndex = 0, panelCount = listPanel.Length; panelIndex < panelCount; ++panelIndex)
			{
				if (listPanel[panelIndex] == null) continue;

				if (m_dictPanel.ContainsKey(listPanel[panelIndex].name))
					m_dictPanel.Remove(listPanel[panelIndex].name);

				m_dictPanel.Add(listPanel[panelIndex].name, listPanel[panelIndex]);
			}

			if (listRoot[i].GetComponentInChildren<Camera>().orthographic == true)
			{
				m_uiRoot2D = listRoot[i];
			}
		}
	}

	/// <summary>
	/// Leaves m_defence_type intact, so RestoreTouchDefence can bring the overlay back using the
	/// next scene's panel.
	/// </summary>
	public void Clear()
	{
		mIsAwaken = false;
		m_dictPanel.Clear();

		m_panelTouchDefense = null;
		mSceneName = string.Empty;
	}

	string MakeResourcesPath(string panelName)
	{
		return "UI/" + panelName;
	}

	public UIPopupPanel GetPanel(string panelName)
	{
		if(string.IsNullOrEmpty(panelName)) return null;

		InitData();

		UIPopupPanel popupPanel = null;

		if (m_dictPanel.TryGetValue(panelName, out popupPanel) == false)
		{
			// Only reached on a cache miss; the new instance is cached under the requested name,
			// kept inactive, and destroyed if it has no UIPopupPanel.
			GameObject uiPopup = (GameObject)Instantiate(Resources.Load(MakeResourcesPath(panelName)));

			if (uiPopup != null)
			{
				popupPanel = uiPopup.GetComponent<UIPopupPanel>();

				if (popupPanel != null)
				{
					m_dictPanel.Add(panelName, popupPanel);
					uiPopup.SetActive(false);

					Utility.SetParentSaveChildLocalTranform(m_uiRoot2D.transform, uiPopup.transform);
				}
				else
				{
					DestroyImmediate(uiPopup);
				}
			}

		}

		return popupPanel;
	}

	public T GetPanel<T>(string panelName) where T : UIPopupPanel
	{
		return (T)GetPanel(panelName);
	}

	int m_defence_type = 0;
	public void PlayTouchDefence(TOUCH_DEFENCE_TYPE type)
	{
		if (type == TOUCH_DEFENCE_TYPE.ALL) return;
	
		if( Singleton<TutorialManager>.Instance.IsSkipNetWarning == true )
		{
			return;
		}
		
		if( MonoSingleton<Authenticator>.Instance.DoNotReconnect == true )
		{
			return;
		}

		m_defence_type |= (int)type;

		ShowDefense();
	}

	public void StopTouchDefence(TOUCH_DEFENCE_TYPE type)
	{
		if (type == TOUCH_DEFENCE_TYPE.ALL)
		{
			m_defence_type = (int)TOUCH_DEFENCE_TYPE.ALL;
		}
		else
		{
			// Example: after playing PACKET and CONNECTION the mask is 6; stopping PACKET leaves 4
			// and the overlay stays, then stopping CONNECTION leaves 0 and it is taken out at
			// once.
			m_defence_type &= ~((int)type);
		}

		// 마지막까지 영활 꺼짐
		if( m_panelTouchDefense != null && m_defence_type == 0 )
		{
			if(m_panelTouchDefense.IsIn)
			{
				m_panelTouchDefense.OutNow();
			}
		}
	}

	public void RestoreTouchDefence()
	{
		ShowDefense();
	}

	UIPopupPanel m_panelTouchDefense;
	void ShowDefense()
	{
		if (m_panelTouchDefense == null)
		{
			m_panelTouchDefense = GetPanel<LoadingUI>("PanelLoading");
		}

		if (m_defence_type > 0 && m_panelTouchDefense != null)
		{
			UIPopupPanelManager.PlayTopPopup(m_panelTouchDefense, 10);
		}
	}

	/// <summary>
	/// Own-side status uses the main floating panel passed to PlayTopPopup with 2, otherwise the
	/// in-game one with 1; a panel already in is replayed with the new data instead of pushed
	/// again, and nothing is shown while the tutorial skips network warnings.
	/// </summary>
	public void NetworkOffline(bool is_mine = true)
	{
		if( Singleton<TutorialManager>.Instance.IsSkipNetWarning == true )
		{
			return;
		}

		if (is_mine)
		{
			PanelPopupFloating floating = GetPanel<PanelPopupFloating>("PanelPopUpFloating");
			floating.SetData(false);
			if (floating.IsIn == false)
			{
				UIPopupPanelManager.PlayTopPopup(floating, 2);
			}
			else
			{
				floating.Play();
			}
		}
		else
		{
			PanelPopupFloating floating = GetPanel<PanelPopupFloating>("PanelPopUpfloatingIngame");
			floating.SetData(false);
			if (floating.IsIn == false)
			{
				UIPopupPanelManager.PlayTopPopup(floating, 1);
			}
			else
			{
				floating.Play();
			}
		}
	}

	public void NetworkOnline(bool is_mine = true)
	{
		if (is_mine)
		{
			PanelPopupFloating floating = GetPanel<PanelPopupFloating>("PanelPopUpFloating");
			floating.SetData(true);
			if (floating.IsIn == false)
			{
				UIPopupPanelManager.PlayTopPopup(floating, 2);
			}
			else
			{
				floating.Play();
			}
		}
		else
		{
			PanelPopupFloating floating = GetPanel<PanelPopupFloating>("PanelPopUpfloatingIngame");
			floating.SetData(true);
			if (floating.IsIn == false)
			{
				UIPopupPanelManager.PlayTopPopup(floating, 1);
			}
			else
			{
				floating.Play();
			}
		}
	}

	public void ClearNetworkStates()
	{
		NetworkOnline(true);
		NetworkOnline(false);
	}
}
