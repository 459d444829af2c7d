/*
 * Null-checked delegate calls, so a callback left unset, such as a list row's or a table load's,
 * is simply skipped; plus helpers that reparent a transform and set screen sleep.
 */
using UnityEngine;

public static class Utility
{
	public static void SafeInvoke(System.Action action)
	{
		if (action != null)
			action();
	}

	public static void SafeInvoke<T>(System.Action<T> action, T arg)
	{
		if (action != null)
			action(arg);
	}

	public static void SafeInvoke<T1, T2>(System.Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
			action(arg1, arg2);
	}

	public static void SafeInvoke<T1, T2, T3>(System.Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
	{
		if (action != null)
			action(arg1, arg2, arg3);
	}

	/// <summary>
	/// Puts child under parent and keeps the child's local position, rotation and scale.
	/// </summary>
	public static void SetParentSaveChildLocalTranform(Transform parent, Transform child)
	{
		// Setting parent keeps the world pose and changes the local values, so they are saved
		// first and written back after.
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static void ScreenSleepTimeOut(bool enabled)
	{
		// True lets the screen dim as the system sets; false keeps it awake.
		Screen.sleepTimeout = enabled ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
	}
}
