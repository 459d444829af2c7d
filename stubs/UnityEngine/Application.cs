// Stand-in for the engine's Application: settable data path and language, Quit recorded in HasQuit.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		IPhonePlayer = 8,
		WindowsEditor = 7,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "engine-data");

		public static string persistentDataPath
		{
			get { return s_persistentDataPath; }
			set { s_persistentDataPath = value; }
		}

		public static string temporaryCachePath
		{
			get { return Path.GetTempPath(); }
		}

		public static string dataPath
		{
			get { return System.AppContext.BaseDirectory; }
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.archery";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		/// <summary>Host API: true once Quit was called.</summary>
		public static bool HasQuit { get; set; }

		/// <summary>Host API: the last URL passed to OpenURL.</summary>
		public static string LastOpenedURL { get; set; }

		public static void Quit()
		{
			HasQuit = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian,
	}
}
