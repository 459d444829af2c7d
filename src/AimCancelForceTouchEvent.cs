/*
 * A singleton component that persists across scene loads and exposes Activate and Deactivate
 * calls.
 */
using UnityEngine;

public class AimCancelForceTouchEvent : MonoSingleton<AimCancelForceTouchEvent>
{
	const float MAX_FORCETOUCH = .95f;

	protected override void OnAwake()
	{
		GameObject.DontDestroyOnLoad(this);
	}

	public void Activate()
	{
	}

	public void Deactivate()
	{
	}
}
