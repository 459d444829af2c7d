// Stand-in for NGUI's containers and helpers: UIPanel (depth, UpdateAnchors), UIRoot, UIAnchor, UIScrollBar,
// ActiveAnimation (isPlaying from the object's Animation).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private int mDepth;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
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
