using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes of the start, as the host builds them: Logo (the publisher logo), Splash (the title and
/// InitScene) and Main (the lobby).
/// </summary>
public static class Scenes
{
	public const string Logo = "Logo";

	public static void BuildLogo()
	{
		new GameObject("Logo").AddComponent<GalnevexBiScript>();
	}

	public static void BuildSplash()
	{
		GameObject root = MakeRoot();
		GameObject title = Place("UI/Title", root.transform);
		title.SetActive(true);

		// The scene wires InitScene to the title; the child the view filled in is not used.
		InitScene init = new GameObject("InitScene").AddComponent<InitScene>();
		Wire(init, "scriptTitle", title.GetComponent<TitleScript>());
	}

	/// <summary>
	/// The lobby: its menu with the item bar, the mode panel, and the popups whose lists hold rows.
	/// </summary>
	public static void BuildMain()
	{
		GameObject root = MakeRoot();
		Place("UI/PanelModeSelect", root.transform);
		GameObject lobby = Place("UI/Lobby", root.transform);
		UIObjectMenu menu = lobby.GetComponent<UIObjectMenu>();
		Wire(menu, "scriptItemBar", Place("UI/ItemBarMain", lobby.transform).GetComponent<UIObjectProfile>());
		Wire(menu, "scriptItemBarOffline", Place("UI/ItemBarOffline", lobby.transform).GetComponent<UIObjectProfileOffline>());
		lobby.SetActive(true);

		AddRows<UIObjectVsFriendData>(Place("UI/PanelPopupVsFriend", root.transform), "wrapContent", 5);
		AddRows<UIObjectFriendData>(Place("UI/PanelPopupInviteFriends", root.transform), "wrapContent", 5);
		UIObjectSendGift picker = Place("UI/PanelPopupMailBox", root.transform).GetComponentInChildren<UIObjectSendGift>(true);
		AddRows<UIObjectFriendGiftData>(picker.gameObject, "wrapContentCoins", 5);
		// The picker is shown and hidden as a whole.
		Wire(picker, "goRootCoins", picker.gameObject);
		picker.gameObject.SetActive(false);
	}

	private static GameObject MakeRoot()
	{
		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.SetParent(root.transform, false);
		camera.AddComponent<Camera>().orthographic = true;
		return root;
	}

	/// <summary>
	/// A view placed inactive under the parent.
	/// </summary>
	private static GameObject Place(string view, Transform parent)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(view));
		go.transform.SetParent(parent, false);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Sets a serialized reference; the child the view filled in for it goes.
	/// </summary>
	private static void Wire(Component owner, string field, Object value)
	{
		FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
		Object old = (Object)f.GetValue(owner);
		Object.DestroyImmediate(old is Component c ? c.gameObject : old);
		f.SetValue(owner, value);
	}

	private static void AddRows<T>(GameObject view, string list, int count) where T : Component
	{
		Transform parent = null;
		foreach (Transform t in view.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == list)
				parent = t;
		}
		for (int i = 0; i < count; i++)
		{
			GameObject row = new GameObject("row" + i);
			row.transform.SetParent(parent, false);
			row.AddComponent<T>();
		}
	}
}
