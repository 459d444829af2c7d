using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the open popups in order: the top one has the focus, closing it gives the focus back to
/// the one under it. Top popups (banners, touch block, notices) sit above all of them by level.
/// </summary>
public static class UIPopupPanelManager
{
	public enum PanelName
	{
		PanelPopupMessage,
		PanelPopupRewardComplete,
	}

	// Authored panel depths stay under this; each popup of the stack is one level higher.
	public const int OneLevelDepth = 100;
	// Top popups start above any stack depth.
	const int TopPopupDepth = 100 * OneLevelDepth;

	// The base panel and the popups over it, bottom first.
	static List<UIPopupPanel> s_listPopup = new List<UIPopupPanel>();
	static List<UIPopupPanel> s_listTopPopup = new List<UIPopupPanel>();

	static UIPopupPanel Top
	{
		get { return s_listPopup.Count > 0 ? s_listPopup[s_listPopup.Count - 1] : null; }
	}

	// Shows a base panel (such as the title) under every popup.
	public static void Play(UIPopupPanel panel)
	{
		if (panel == null) return;

		s_listPopup.Remove(panel);
		s_listPopup.Insert(0, panel);
		Hook(panel);
		panel.In();

		if (s_listPopup.Count > 1)
			panel.LostFocus();
	}

	public static void PlayPopup(UIPopupPanel panel)
	{
		if (panel == null) return;

		s_listPopup.Remove(panel);
		UIPopupPanel top = Top;
		if (top != null)
			top.LostFocus();

		s_listPopup.Add(panel);
		Hook(panel);
		panel.In(s_listPopup.Count * OneLevelDepth);
	}

	// Level 1 in-game banner, 2 banners and notices, 10 touch block, 20 network notices.
	public static void PlayTopPopup(UIPopupPanel panel, float level)
	{
		if (panel == null) return;

		s_listTopPopup.Remove(panel);
		s_listTopPopup.Add(panel);
		Hook(panel);
		panel.In(TopPopupDepth + (int)(level * OneLevelDepth));
	}

	public static void CloseAll()
	{
		List<UIPopupPanel> list = new List<UIPopupPanel>(s_listTopPopup);
		list.AddRange(s_listPopup);
		s_listPopup.Clear();
		s_listTopPopup.Clear();

		for (int i = list.Count - 1; i >= 0; --i)
		{
			if (list[i] != null && list[i].IsIn)
				list[i].OutNow();
		}
	}

	static void Hook(UIPopupPanel panel)
	{
		panel.eventStopPanel -= OnStopPanel;
		panel.eventStopPanel += OnStopPanel;
	}

	// A stopped panel is inactive; it leaves the lists and the new top gets the focus back.
	static void OnStopPanel()
	{
		s_listPopup.RemoveAll(IsClosed);
		s_listTopPopup.RemoveAll(IsClosed);

		UIPopupPanel top = Top;
		if (top != null && top.IsFocus == false)
			top.Focus();
	}

	static bool IsClosed(UIPopupPanel panel)
	{
		return panel == null || panel._activeSelf == false;
	}
}
