using UnityEngine;

/// <summary>
/// One press at a time from the first touch, or from the left mouse button when there is no touch.
/// </summary>
public static class InputHelper
{
	// Screen height the drag deltas are tuned for.
	const float REFERENCE_HEIGHT = 1280f;

	// Pressed this frame.
	public static bool IsPressed
	{
		get { return Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : Input.GetMouseButtonDown(0); }
	}

	// Held down.
	public static bool IsPress
	{
		get
		{
			if (Input.touchCount == 0)
				return Input.GetMouseButton(0);
			TouchPhase phase = Input.GetTouch(0).phase;
			return phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}
	}

	public static Vector3 TouchPos
	{
		get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
	}

	// Scales a pixel delta to the reference screen, so a drag across the same share of any screen
	// turns the aim as far.
	public static float TouchDeltaRev
	{
		get { return REFERENCE_HEIGHT / Screen.height; }
	}
}
