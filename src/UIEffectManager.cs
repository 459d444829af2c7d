using UnityEngine;

/// <summary>
/// Effects of the common in-game panel: scope, shot gauge, pull cancel button, turn time warning
/// and wind indicator. One instance at a time, the one of the loaded panel.
/// </summary>
public class UIEffectManager : MonoBehaviour
{
	// Share of the turn time left under which the warning levels start.
	const float WARNING_RATE = 0.5f;
	const float DANGER_RATE = 0.2f;

	public static UIEffectManager Instance { get; private set; }

	[SerializeField] UIObjectPullCancel btnPullCancel;
	[SerializeField] GameObject objScope;
	[SerializeField] GameObject objGauge;
	[SerializeField] GameObject objTimeWarning;
	[SerializeField] UIObjectWindIndicator windIndicator;

	CommonDefines.TimeoutWarningLevel m_warning = CommonDefines.TimeoutWarningLevel.None;

	public UIObjectPullCancel BtnPullCancel
	{
		get { return btnPullCancel; }
	}

	public static void LoadInstance(GameObject panel)
	{
		Instance = panel.GetComponentInChildren<UIEffectManager>(true);
		if (Instance != null)
			Instance.Clear();
	}

	public static void ClearInstance()
	{
		if (Instance != null)
			Instance.Clear();
		Instance = null;
	}

	void Clear()
	{
		btnPullCancel.Clear();
		btnPullCancel.gameObject.SetActive(false);
		objScope.SetActive(false);
		objGauge.SetActive(false);
		objTimeWarning.SetActive(false);
		windIndicator.gameObject.SetActive(false);
		m_warning = CommonDefines.TimeoutWarningLevel.None;
	}

	public void ReadyToShot()
	{
		btnPullCancel.Clear();
		objScope.SetActive(false);
		objGauge.SetActive(false);
	}

	public void ReadyToShoot(Vector3 aim_pos)
	{
		objGauge.transform.position = aim_pos;
		objGauge.SetActive(true);
	}

	// The cancel button is there only while the bow is drawn.
	public void SetPressUI(bool pressed)
	{
		btnPullCancel.gameObject.SetActive(pressed);
		if (!pressed)
			objGauge.SetActive(false);
	}

	public void ShowScope(Transform trans)
	{
		objScope.SetActive(trans != null);
		if (trans != null)
			objScope.transform.position = trans.position;
	}

	// Warns only on the local player's turn, once per level change.
	public void UpdateTime(float time, float rate, bool is_turn)
	{
		CommonDefines.TimeoutWarningLevel level = CommonDefines.TimeoutWarningLevel.None;
		if (is_turn && rate <= DANGER_RATE)
			level = CommonDefines.TimeoutWarningLevel.Danger;
		else if (is_turn && rate <= WARNING_RATE)
			level = CommonDefines.TimeoutWarningLevel.Warning;

		objTimeWarning.SetActive(level != CommonDefines.TimeoutWarningLevel.None);
		if (level != m_warning)
		{
			m_warning = level;
			EventManager.ExecuteEvent_TimeoutWarning(level);
		}
	}

	public void UpdateWind(Vector3 wind_power)
	{
		windIndicator.UpdateWindData(wind_power);
	}
}
