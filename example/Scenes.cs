using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes of the start, as the host builds them: Init (the title and InitScene) and Main.
/// </summary>
public static class Scenes
{
	public static void BuildInit()
	{
		GameObject root = MakeRoot();
		GameObject title = (GameObject)Object.Instantiate(Resources.Load("UI/Title"));
		title.transform.SetParent(root.transform, false);
		title.SetActive(true);

		// The scene wires InitScene to the title; the child the view filled in is not used.
		InitScene init = new GameObject("InitScene").AddComponent<InitScene>();
		FieldInfo field = typeof(InitScene).GetField("scriptTitle", BindingFlags.Instance | BindingFlags.NonPublic);
		Object.DestroyImmediate(((Component)field.GetValue(init)).gameObject);
		field.SetValue(init, title.GetComponent<TitleScript>());
	}

	public static void BuildMain()
	{
		GameObject root = MakeRoot();
		GameObject lobby = new GameObject("Lobby");
		lobby.transform.SetParent(root.transform, false);
		lobby.AddComponent<UIPanel>();
		GameObject label = new GameObject("labelLobby");
		label.transform.SetParent(lobby.transform, false);
		label.AddComponent<UILabel>().text = "The lobby is shown";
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
}
