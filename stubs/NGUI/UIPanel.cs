// Stand-in for NGUI's containers and helpers: UIPanel (depth, UpdateAnchors), UIRoot, UIAnchor, UIScrollBar,
// ActiveAnimation (isPlaying from the object's Animation).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private int mDepth;
	[SerializeField] private float mAlpha = 1f;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void UpdateAnchors()
	{
	}
}

public class UIRoot : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
}

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] private float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class ActiveAnimation : MonoBehaviour
{
	public bool isPlaying
	{
		get
		{
			Animation anim = GetComponent<Animation>();
			return anim != null && anim.isPlaying;
		}
	}
}
