// Stand-in for the engine's Input: touches and mouse that the host (example, tests) sets.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static Touch[] s_touches = new Touch[0];
		private static readonly bool[] s_buttons = new bool[3];
		private static readonly bool[] s_lastButtons = new bool[3];

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return s_buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_buttons[button] && !s_lastButtons[button];
		}

		/// <summary>Host API: the touches seen from now on (none clears them).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches ?? new Touch[0];
		}

		/// <summary>Host API: mouse position and the state of a button (0 left).</summary>
		public static void SetMouse(Vector3 position, bool pressed, int button = 0)
		{
			mousePosition = position;
			s_buttons[button] = pressed;
		}

		internal static void EndFrame()
		{
			s_buttons.CopyTo(s_lastButtons, 0);
		}

		internal static void ResetInput()
		{
			s_touches = new Touch[0];
			for (int i = 0; i < s_buttons.Length; i++)
				s_buttons[i] = s_lastButtons[i] = false;
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
