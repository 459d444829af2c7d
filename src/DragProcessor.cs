/*
 * Turns press input into static drag events while IsActivated is true. A new press fires
 * OnDragStart. Each held frame fires OnDragging with the current position. Release fires OnDragEnd
 * with the last position seen. The events, DragStartPos and IsActivated are static and shared,
 * while is_dragging and last_pos belong to each instance.
 */
using UnityEngine;
using System;

public class DragProcessor : MonoBehaviour
{
    [HideInInspector]
    public static event Action<UnityEngine.Vector3> OnDragStart = null;
    [HideInInspector]
    public static event Action<UnityEngine.Vector3> OnDragEnd = null;
    [HideInInspector]
    public static event Action<UnityEngine.Vector3> OnDragging = null;
    public static Vector3 DragStartPos = Vector3.zero;

    public static bool IsActivated = false;
    bool is_dragging = false;
    Vector3 last_pos = Vector3.zero;

	void Update()
    {
		// While inactive, no input is read and is_dragging keeps whatever value it had.
		if (!IsActivated)
			return;

		if (is_dragging)
        {
            if (InputHelper.IsPress)
            {
                // dragging...
                Vector3 curr_pos = InputHelper.TouchPos;
                Utility.SafeInvoke<Vector3>(OnDragging, curr_pos);
                last_pos = curr_pos;
            }
            else
            {
                // release
                Utility.SafeInvoke<Vector3>(OnDragEnd, last_pos);

                is_dragging = false;
                DragStartPos = Vector3.zero;
            }
        }
        else
        {
            // Only a fresh press starts a drag; the next frame's Update then takes the held or
            // released path.
            if (InputHelper.IsPressed)
            {
                // touch down
                StartDragging();
            }
        }
    }

    protected void StartDragging()
    {
        is_dragging = true;
        DragStartPos = InputHelper.TouchPos;
        // A tap released before any dragging frame ends where it began.
        last_pos = DragStartPos;

        Utility.SafeInvoke<Vector3>(OnDragStart, InputHelper.TouchPos);
    }

    public static void ClearAll()
    {
        OnDragStart = null;
        OnDragEnd = null;
        OnDragging = null;
        // ClearAll does not touch an instance's is_dragging, so an interrupted drag resumes if
        // IsActivated is set to true again.
        IsActivated = false;
        DragStartPos = Vector3.zero;
    }
}
