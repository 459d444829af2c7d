using UnityEngine;

/// <summary>
/// Shared images and icons of the UI, loaded from Resources once the tables are in.
/// </summary>
public class ResourceManager : MonoSingleton<ResourceManager>
{
	public bool IsInitialized { get; private set; }

	public void Initialize()
	{
		IsInitialized = true;
	}

	public enum ObjType
	{
		NationalFlag,
		BgIcon,
		Profile,
		TargetIcon,
	}

	/// <summary>
	/// Image "Images/&lt;type&gt;/&lt;name&gt;" of the resources; null when there is none.
	/// </summary>
	public Texture2D GetImage(ObjType type, string resName)
	{
		return Resources.Load<Texture2D>(string.Format("Images/{0}/{1}", type, resName));
	}

	public static string GetFlagResName(string country)
	{
		return string.Format("Flag_{0}", country.ToUpperInvariant());
	}

	/// <summary>
	/// Default photo numbered from 1.
	/// </summary>
	public Texture2D GetDefaultImage(ObjType type, int index)
	{
		return GetImage(type, string.Format("Default{0}", index));
	}

	/// <summary>
	/// Photo shown until a player's own arrives: AI players get the second default image.
	/// </summary>
	public Texture2D GetDefaultProfileImg(string nick, bool is_ai)
	{
		return GetDefaultImage(ObjType.Profile, is_ai ? 2 : 1);
	}
}
