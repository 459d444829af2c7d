// Stand-in for the engine's Application: settable data path, language and network reachability,
// whether a scene load is pending, Quit recorded in HasQuit.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "engine-data");

		public static string persistentDataPath
		{
			get { return s_persistentDataPath; }
			set { s_persistentDataPath = value; }
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The device's network; the host sets it as the device would.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>A scene load asked for this frame is still to come.</summary>
		public static bool isLoadingLevel
		{
			get { return SceneManagement.SceneManager.s_loading; }
		}

		/// <summary>Host API: true once Quit was called.</summary>
		public static bool HasQuit { get; set; }

		public static void Quit()
		{
			HasQuit = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public enum SystemLanguage
	{
		Dutch, English, French, German, Italian, Korean, Polish, Spanish, Swedish,
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaLocalAreaNetwork,
	}
}
