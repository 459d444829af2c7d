// Stand-in for the engine's Resources: reads Resources/<path>.prefab views from the app's base directory:
// the root's components, array lengths, and the components a field's child carries besides its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		private static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>A .prefab view gives a GameObject to Instantiate; else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!s_loaded.TryGetValue(path, out Object asset))
			{
				string file = Path.Combine(Root, path);
				if (File.Exists(file + ".prefab"))
					asset = new GameObject(ReadPrefab(file + ".prefab"));
				if (asset != null)
					s_loaded[path] = asset;
			}
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		private static Views.PrefabInfo ReadPrefab(string file)
		{
			Views.PrefabInfo info = new Views.PrefabInfo { name = Path.GetFileNameWithoutExtension(file) };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				if (doc.RootElement.TryGetProperty("components", out JsonElement comps))
					info.components = comps.EnumerateArray().Select(e => e.GetString()).ToArray();
				if (doc.RootElement.TryGetProperty("arrays", out JsonElement arrays))
				{
					foreach (JsonProperty p in arrays.EnumerateObject())
						info.arrays[p.Name] = p.Value.GetInt32();
				}
				if (doc.RootElement.TryGetProperty("children", out JsonElement children))
				{
					foreach (JsonProperty p in children.EnumerateObject())
						info.children[p.Name] = p.Value.EnumerateArray().Select(e => e.GetString()).ToArray();
				}
			}
			return info;
		}

		/// <summary>
		/// This stub does nothing and returns nothing. Unity unloads assets that are no longer
		/// referenced and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}
}
