using System.Collections.Generic;

/// <summary>
/// Analytics events. This build sends nothing out: it keeps what it was told in Events.
/// </summary>
public static class GoogleAnalytics
{
	public static readonly List<string> Events = new List<string>();

	public static void SendEvent(string category, string action, string label)
	{
		Events.Add(category + "/" + action + "/" + label);
	}
}
