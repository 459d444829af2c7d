using UnityEngine;

/// <summary>
/// Shows an image of the shared resources (flag, stage background, icon) on this object's texture.
/// </summary>
public class AssetImageLoader : MonoBehaviour
{
	UITexture m_texture;

	UITexture Texture
	{
		get
		{
			if (m_texture == null)
			{
				m_texture = GetComponent<UITexture>();
				if (m_texture == null) m_texture = gameObject.AddComponent<UITexture>();
			}
			return m_texture;
		}
	}

	/// <summary>
	/// A missing image leaves the texture empty. depth places the texture among its widgets.
	/// </summary>
	public void SetUIImage(ResourceManager.ObjType type, string resName, int depth = 0)
	{
		Texture.mainTexture = MonoSingleton<ResourceManager>.Instance.GetImage(type, resName);
		if (depth > 0) Texture.depth = depth;
	}

	// Pixel-perfect, async and delay options of the asset loader; the images here need none of them.
	public void SetUIImage(ResourceManager.ObjType type, string resName, int depth, bool pixel_perfect, bool is_async, int delay)
	{
		SetUIImage(type, resName, depth);
	}

	public void Clear()
	{
		Texture.mainTexture = null;
	}

	// keep_image leaves the shown image until the next one replaces it.
	public void Clear(bool keep_image)
	{
		if (!keep_image)
			Clear();
	}
}
