using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes of the start, as the host builds them: Logo (the publisher logo), Splash (the title and
/// InitScene), Main (the lobby) and InGame (the match).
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

	/// <summary>
	/// The match: the field with its target 70 m ahead, a shooter for each player side by side, the
	/// aim rig at the first shooter, the input, the arrow pool and the AI. The HUD loads as it starts.
	/// </summary>
	public static void BuildInGame()
	{
		MakeRoot();
		new GameObject("InGameManager").AddComponent<InGameManager>();
		FieldManager field = new GameObject("FieldManager").AddComponent<FieldManager>();
		GameObject target = Child(field.transform, "Target", new Vector3(0f, 1.5f, 70f));
		target.AddComponent<TargetObject>();
		target.transform.localScale = new Vector3(1.22f, 1.22f, 1f);
		ShooterManager shooters = new GameObject("ShooterManager").AddComponent<ShooterManager>();
		Child(shooters.transform, "Shooter0", new Vector3(-1f, 1.5f, 0f)).AddComponent<Shooter>();
		Child(shooters.transform, "Shooter1", new Vector3(1f, 1.5f, 0f)).AddComponent<Shooter>();
		GameObject pivot = Child(null, "AimPivot", new Vector3(-1f, 1.5f, 0f));
		Child(Child(pivot.transform, "AimParent", Vector3.zero).transform, "Aim", Vector3.zero).AddComponent<AimController>();
		new GameObject("InputManager").AddComponent<InputManager>();
		ArrowManager arrows = new GameObject("ArrowManager").AddComponent<ArrowManager>();
		Wire(arrows, "prefabArrow", Resources.Load("Prefab/Arrow"));
		new GameObject("AIManager").AddComponent<AIManager>();
	}

	private static GameObject Child(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	// The UI root with its 2D camera, where the views go.
	public static GameObject MakeRoot()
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
