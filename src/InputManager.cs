/*
 * Connects three drag callbacks to the DragProcessor drag events. SetEvent clears earlier
 * callbacks before it subscribes new ones, so repeated calls never stack handlers. Clear turns
 * input off and removes only the callbacks this class added.
 */
using UnityEngine;

public class InputManager : DragProcessor
{
    System.Action<Vector3> m_actionInputStart = null;
    System.Action<Vector3> m_actionInputEnd = null;
    System.Action<Vector3> m_actionInputIng = null;
    public void SetEvent(System.Action<Vector3> inputStart, System.Action<Vector3> inputIng, System.Action<Vector3> inputEnd)
    {
        Clear();

        IsActivated = true;

        m_actionInputStart = inputStart;
        m_actionInputEnd = inputEnd;
        m_actionInputIng = inputIng;

        // Null callbacks are skipped, so any of the three may be left out.
        if (m_actionInputStart != null)
            OnDragStart += m_actionInputStart;
        if (m_actionInputIng != null)
            OnDragging += m_actionInputIng;
        if (m_actionInputEnd != null)
            OnDragEnd += m_actionInputEnd;
    }

    public void ForceDragging()
    {
        StartDragging();
    }

    public void Clear()
    {
        // Input is turned off even when no callbacks were registered.
        IsActivated = false;

        // 기존에 등록된 이벤트가 있다면 안전하게 제거
        if (m_actionInputStart != null)
        {
            OnDragStart -= m_actionInputStart;
            m_actionInputStart = null;
        }
        if (m_actionInputIng != null)
        {
            OnDragging -= m_actionInputIng;
            m_actionInputIng = null;
        }
        if (m_actionInputEnd != null)
        {
            OnDragEnd -= m_actionInputEnd;
            m_actionInputEnd = null;
        }
    }
}
