using UnityEngine;

/// <summary>
/// An effect that shows itself, plays its sound and animation, and hides again when the animation
/// is over (after ON_TIME without one).
/// </summary>
public class UIObjectOnOffEff : MonoBehaviour
{
	const float ON_TIME = 1f;

	[SerializeField] protected Animation aniCtrl;

	public virtual void Activate(int score)
	{
		On(null);
	}

	public virtual void Activate(string name)
	{
		On(name);
	}

	public virtual void Activate(string name, int score)
	{
		On(name);
	}

	public virtual void Activate(string name, int score, ushort data, bool is_x10)
	{
		On(name);
	}

	public virtual void Clear()
	{
		CancelInvoke("Off");
		gameObject.SetActive(false);
	}

	// name is the sound effect to play, none when empty.
	void On(string name)
	{
		gameObject.SetActive(true);
		if (!string.IsNullOrEmpty(name))
			MonoSingleton<SoundManager>.Instance.PlaySE(name);

		float time = ON_TIME;
		if (aniCtrl != null && aniCtrl.clip != null)
		{
			aniCtrl.ResetPlay();
			time = aniCtrl.clip.length;
		}
		CancelInvoke("Off");
		Invoke("Off", time);
	}

	void Off()
	{
		gameObject.SetActive(false);
	}
}
