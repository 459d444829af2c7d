using UnityEngine;

/// <summary>
/// The cancel button shown while the bow is drawn; pressing it marks the shot as cancelled.
/// </summary>
public class UIObjectPullCancel : MonoBehaviour
{
	public bool IsCancelActivated { get; private set; }

	void Awake()
	{
		UIEventListener.Get(gameObject).onPress = OnPress;
	}

	void OnPress(GameObject obj, bool pressed)
	{
		if (pressed)
			IsCancelActivated = true;
	}

	public void Clear()
	{
		IsCancelActivated = false;
	}
}
