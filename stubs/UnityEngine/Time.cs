// Stand-in for the engine's Time: a simulated clock advanced one frame at a time by Host.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			unscaledTime += dt;
			// This moves by the simulated step, whereas Unity's realtimeSinceStartup follows the
			// wall clock.
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void ResetClock()
		{
			time = deltaTime = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
