using UnityEngine;

/// <summary>
/// Short buzzes of the phone, played through the haptic manager.
/// </summary>
public class VibratorAndroid : MonoSingleton<VibratorAndroid>
{
	public void OnShortVibrate()
	{
		Singleton<HapticManager>.Instance.Play(HapticManager.Type.Impact_medium);
	}
}
