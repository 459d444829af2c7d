/*
 * Base countdown display with a whole-seconds label and an optional fill sprite; ChangePlayer is
 * an empty hook for subclasses.
 */
using UnityEngine;

public class UIObjectTimer : MonoBehaviour
{
    [SerializeField] private UILabel labelTimer;
    [SerializeField] private UISprite sprTimer;

    public virtual void ChangePlayer(bool is_mine)
    {

    }

	public virtual void SetTime(float time, float rate)
    {
        // The cast truncates, so 4.9 seconds shows as 4.
        labelTimer.text = string.Format("{0}", (int)time);
        if (sprTimer != null)
        {
            sprTimer.fillAmount = rate;
        }
    }

    public virtual void Clear()
	{
        labelTimer.text = string.Empty;
    }
}
