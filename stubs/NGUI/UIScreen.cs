// Stand-in for what the widget library's camera shows and how it clicks: prints the active panels with their
// labels and buttons, sends OnClick to a button by name, and OnPress to the press areas on a tap. A panel
// with a collider on its root (a touch block) takes the touches of every panel beneath it.
using System.Linq;
using System.Text;
using UnityEngine;

public static class UIScreen
{
	/// <summary>Each active top panel (by depth), its active labels' text and its buttons, indented by hierarchy.</summary>
	public static string Print()
	{
		StringBuilder sb = new StringBuilder();
		foreach (UIPanel panel in Object.FindObjectsOfType<UIPanel>().Where(p => p.enabled && !HasPanelAbove(p.transform)).OrderBy(p => p.depth))
			Walk(panel.transform, 0, sb);
		return sb.ToString();
	}

	private static bool HasPanelAbove(Transform t)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			if (p.GetComponent<UIPanel>() != null)
				return true;
		}
		return false;
	}

	private static void Walk(Transform t, int indent, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		UILabel label = t.GetComponent<UILabel>();
		string line = null;
		if (t.GetComponent<UIPanel>() != null)
			line = "Panel " + t.name;
		else if (t.GetComponent<UIEventListener>() != null)
			line = "[" + t.name + "]";
		if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
			line = line == null ? "\"" + label.text + "\"" : line + " \"" + label.text + "\"";
		if (line != null)
		{
			sb.Append(' ', indent * 2).AppendLine(line);
			indent++;
		}
		foreach (Transform child in t)
			Walk(child, indent, sb);
	}

	/// <summary>Sends OnClick to the active object of that name with a UIEventListener (the topmost panel's first); false when none or a touch block covers it.</summary>
	public static bool Click(string name)
	{
		UIEventListener target = Object.FindObjectsOfType<UIEventListener>()
			.Where(l => l.enabled && l.name == name)
			.OrderByDescending(l => PanelDepth(l.transform))
			.FirstOrDefault();
		if (target == null || IsCovered(target.transform))
			return false;
		target.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Presses and lets go of the screen where nothing but the active press areas take it; false when none.</summary>
	public static bool Tap()
	{
		UIEventListener[] areas = Object.FindObjectsOfType<UIEventListener>().Where(l => l.enabled && l.onPress != null && !IsCovered(l.transform)).ToArray();
		foreach (UIEventListener area in areas)
		{
			area.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			area.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		return areas.Length > 0;
	}

	private static bool IsCovered(Transform t)
	{
		int depth = PanelDepth(t);
		return Object.FindObjectsOfType<BoxCollider>().Any(c => c.GetComponent<UIPanel>() != null && PanelDepth(c.transform) > depth);
	}

	private static int PanelDepth(Transform t)
	{
		UIPanel panel = t.GetComponentInParent<UIPanel>();
		return panel != null ? panel.depth : int.MinValue;
	}
}
