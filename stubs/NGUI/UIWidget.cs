// Stand-in for NGUI's widgets: UIWidget (color, depth), UILabel (text), UISprite (spriteName, fillAmount in 0..1),
// UITexture (mainTexture). Nothing is drawn; UIScreen prints them.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName;
	[SerializeField] private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UITexture : UIWidget
{
	[SerializeField] private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
