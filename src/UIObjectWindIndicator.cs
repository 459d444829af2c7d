/*
 * Shows wind as a rotated arrow with a speed label, playing intro and outro clips chosen from
 * playData. Zero wind plays the outro if GetWindBreak returns true, and otherwise hides the
 * indicator. Nonzero wind shows the info object, hides the item object, plays the intro and
 * updates the arrow and label.
 */
using UnityEngine;

public class UIObjectWindIndicator : MonoBehaviour
{
	public enum WindIndicatorAni
	{
		Intro,
		Outro,
		IntroBingo,
		OutroBingo,
	}

	[SerializeField] UILabel labelSpeed;
	[SerializeField] Transform transDir;
	[SerializeField] GameObject objWindInfo;
	[SerializeField] GameObject objWindItem;

	[SerializeField] Animation windAnim;
	[SerializeField] PlayData[] playData;

	[System.Serializable]
	class PlayData
	{
		public WindIndicatorAni type;
		public AnimationClip clipToPlay;
	}

	/// <summary>
	/// Returns the first entry of the given type; if that entry has no clip, the result is null
	/// even when a later entry matches.
	/// </summary>
	PlayData GetData(WindIndicatorAni type)
	{
		for (int i = 0; i < playData.Length; i++)
		{
			if (playData[i].type == type)
			{
				if (playData[i].clipToPlay == null)
				{
					return null;
				}
				return playData[i];
			}
		}

		return null;
	}

	void PlayAniData(WindIndicatorAni type)
	{
		PlayData data = GetData(type);
		if (data == null)
			return;

		// ResetPlay restarts the clip from its first frame, even if it is already playing.
		windAnim.ResetPlay(data.clipToPlay.name);
	}

	public void UpdateWindData(Vector3 wind)
	{
		if (wind == Vector3.zero)
		{
			if (VolatileMonoSingleton<InGameManager>.Instance_noneCreate.GetWindBreak())
			{
				PlayAniData(WindIndicatorAni.Outro);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			objWindInfo.SetActive(true);
			objWindItem.SetActive(false);
			gameObject.SetActive(true);

			PlayAniData(WindIndicatorAni.Intro);
			Vector3 dir = wind.normalized;
			float angle = Vector3.Dot(dir, Vector3.up);
			angle = Mathf.Rad2Deg * Mathf.Acos(angle);
			Vector3 cross = Vector3.Cross(dir, Vector3.up);
			// The angle from up is signed by the cross product's z and then offset by -180. For
			// wind (1,0,0), the cross z is 1, so the angle becomes -90 and the rotation is -270.
			// Wind straight up gives a rotation of -180.
			if (cross.z >= 0)
				angle = -angle;
			transDir.localRotation = Quaternion.Euler(new Vector3(0, 0, angle - 180));
			// Speed is the magnitude minus 0.05, rounded to two places, floored at 0.1 and shown
			// with one decimal; 3.27 gives 3.22 and shows as 3.2, while 0.1 shows as 0.1.
			labelSpeed.text = string.Format("{0:F1}", System.Math.Max(System.Math.Round(wind.magnitude - 0.05f, 2), 0.1f));
		}
	}
}
