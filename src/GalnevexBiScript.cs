/*
 * Boot script that stores a first-run UTC tick stamp and sets up crash logging, haptics, frame
 * rate and multitouch. After a short delay it loads the Splash scene once.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class GalnevexBiScript : MonoBehaviour
{
    [SerializeField]
    private Animation anim;

	private bool m_isChangeScene = false;
	private float m_delay = 0.2f;

	private void Start()
	{
		string strTime = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.TotalPlayTime);
		// Written only when nothing is stored yet, so the first launch's tick count is kept across
		// later runs.
		if(string.IsNullOrEmpty(strTime))
		{
			Singleton<LocalData>.Instance.SaveString(LocalData.DataType.TotalPlayTime, DateTime.UtcNow.Ticks.ToString());
		}

		// The last run's crash reports go to the file log.
		MonoSingleton<Crashes>.Instance.Log();
		Singleton<HapticManager>.Instance.Init();
		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = true;
	}

	private void LateUpdate()
	{
		m_delay -= Time.deltaTime;
		if (0f < m_delay)
			return;

		if(!m_isChangeScene)
		{
			m_isChangeScene = true;
			NextSplashScene();
		}
	}

	private void NextSplashScene()
	{
		SceneManager.LoadScene("Splash");
	}
}
