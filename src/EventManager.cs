/*
 * Keeps one static multicast delegate per engine-wide event (network state, timeout warning,
 * wind). Each Set method subscribes its handler when add is true and removes it when false, and
 * each ExecuteEvent method calls every subscribed handler in the order they were added.
 */
using Interface.Event;

/// <summary>
/// Static hub that passes engine-wide events (network state, timeout warnings) to whoever listens.
/// </summary>
public static class EventManager
{
	private static System.Action<NetworkStateEventArgs> s_netEvent;
	private static System.Action<CommonDefines.TimeoutWarningLevel> s_timeoutWarning;

	public static void SetNetEvent(System.Action<NetworkStateEventArgs> handler, bool add)
	{
		// Removal needs the same delegate that was added; removing a handler never added leaves
		// the list unchanged.
		if (add)
			s_netEvent += handler;
		else
			s_netEvent -= handler;
	}

	public static void ExecuteEvent_NetEvent(NetworkStateEventArgs arg)
	{
		// With no listener the field is null, so the call is skipped.
		if (s_netEvent != null)
			s_netEvent(arg);
	}

	public static void SetTimeoutWarning(System.Action<CommonDefines.TimeoutWarningLevel> handler, bool add)
	{
		if (add)
			s_timeoutWarning += handler;
		else
			s_timeoutWarning -= handler;
	}

	public static void ExecuteEvent_TimeoutWarning(CommonDefines.TimeoutWarningLevel level)
	{
		if (s_timeoutWarning != null)
			s_timeoutWarning(level);
	}

	/// <summary>
	/// Being static, these lists keep their handlers until the handlers remove themselves.
	/// </summary>
	private static System.Action<UnityEngine.Vector3> s_changeWind;

	public static void SetChangeWind(System.Action<UnityEngine.Vector3> handler, bool add)
	{
		if (add)
			s_changeWind += handler;
		else
			s_changeWind -= handler;
	}

	// The field's wind for the coming shot.
	public static void ExecuteEvent_ChangeWind(UnityEngine.Vector3 wind_power)
	{
		if (s_changeWind != null)
			s_changeWind(wind_power);
	}
}
