// Stand-in for the engine's SceneManager and Scene: scenes are builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		private static Scene s_active;
		internal static bool s_loading;

		/// <summary>Host API: the code that builds the named scene's objects.</summary>
		public static void RegisterBuilder(string name, Action build)
		{
			s_builders[name] = build;
		}

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>Inside a frame the load happens at the next frame's start, as the engine loads it; outside one, at once.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!s_builders.TryGetValue(sceneName, out Action build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
				return;
			}
			if (Host.s_inFrame)
			{
				s_loading = true;
				Host.s_nextFrame += () => Load(sceneName, mode, build);
			}
			else
				Load(sceneName, mode, build);
		}

		private static void Load(string sceneName, LoadSceneMode mode, Action build)
		{
			s_loading = false;
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Host.s_objects.ToArray())
				{
					if (go.transform.parent == null && !go.m_kept)
						Host.DestroyNow(go);
				}
				s_active = new Scene { name = sceneName };
				Time.timeSinceLevelLoad = 0f;
			}
			build();
		}

		internal static void ResetScenes()
		{
			s_builders.Clear();
			s_active = new Scene();
			s_loading = false;
		}
	}
}
