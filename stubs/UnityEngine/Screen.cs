// Stand-in for the engine's Screen and SleepTimeout: a fixed portrait phone screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int height { get; set; } = 1280;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
