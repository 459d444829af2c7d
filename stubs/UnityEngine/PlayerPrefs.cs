// Stand-in for the engine's PlayerPrefs: in memory, written to PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		}

		private static Store s_store;
		private static string s_loadedFrom;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		/// <summary>Loaded from the file on first use, and again when the data path changed.</summary>
		private static Store Data
		{
			get
			{
				if (s_store == null || s_loadedFrom != FilePath)
				{
					s_loadedFrom = FilePath;
					s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return s_store;
			}
		}

		public static void SetString(string key, string value)
		{
			Data.strings[key] = value;
			// Each set writes the file at once. Unity keeps changes in memory until Save is called
			// or the application quits.
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Data.ints[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);
		}

		public static void Save()
		{
			if (s_store == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(s_loadedFrom));
			File.WriteAllText(s_loadedFrom, JsonSerializer.Serialize(s_store));
		}

		internal static void ResetPrefs()
		{
			s_store = null;
			s_loadedFrom = null;
		}
	}
}
