using UnityEngine;

/// <summary>
/// Base for profile widgets. Sets the flag, nickname and photo, and downloads the photo with a
/// limited number of retries.
/// </summary>
public class UIObjectProfileBase : MonoBehaviour
{
	[SerializeField] private UITexture texPhoto;
	[SerializeField] private UILabel labelName;
	[SerializeField] private AssetImageLoader loaderFlag;

	Texture2D profilePic = null;
	string m_targetUrl;
	string m_fbUserID = string.Empty;
	int m_nTryCount;
	/// <summary>
	/// After the first request, up to 3 more attempts can follow, so at most 4 requests are made
	/// per URL.
	/// </summary>
	const int TRY_MAX_COUNT = 3;

	void Awake()
	{
		OnAwake();
	}

	/// <summary>
	/// Subclasses hook in here, because Awake is private to this class.
	/// </summary>
	protected virtual void OnAwake()
	{}

	public void SetPlayerData(string facebook_id, string nick, string country, bool is_ai)
	{
		// 국가
		if (!string.IsNullOrEmpty(country) && loaderFlag != null)
		{
			string name = ResourceManager.GetFlagResName(country);
			loaderFlag.SetUIImage(ResourceManager.ObjType.NationalFlag, name, 1);
		}

		// 닉네임
		if (labelName != null)
		{
			labelName.text = nick;
		}

		// 프로필 사진
		// +) 일단 프로필 기본 이미지는 어차피 FB에서 사진이 있든 없든 늘 respond 를 받는다.
		// 따라서 아직 안받았으면 일단 기본 이미지로 set을 해두고 WWW에서 set을 해줘도 됨
		if (texPhoto != null)
		{
			// 페이스북ID가 있고 마지막으로 요청했던 유저가 아니면 Texture정보를 소거한다
			if (string.IsNullOrEmpty(facebook_id) || string.Compare(m_fbUserID, facebook_id) != 0)
			{
				m_fbUserID = string.Empty;
				profilePic = null;
				m_targetUrl = null;
			}

			// 이미 받아놓은 프로필사진이 있다면 해당 사진 사용
			if (profilePic != null)
			{
				texPhoto.mainTexture = profilePic;
			}
			// 없다면 기본 이미지 사용 후 서버에 서버 가져오기 요청
			else
			{
				// 기본 이미지 사용
				ResourceManager rm = MonoSingleton<ResourceManager>.Instance;
				texPhoto.mainTexture = rm.GetDefaultProfileImg(nick, is_ai);
				if (is_ai)
				{
					// ai로부터 온 url
					if (!string.IsNullOrEmpty(facebook_id))
					{
						string szLowerFBId = facebook_id.ToLower();
						// For AI players, an id containing a URL scheme is downloaded directly.
						// Any other id picks default image 1 or 2 depending on whether the id
						// length is odd or even.
						if (szLowerFBId.Contains("http://") == true || szLowerFBId.Contains("https://") == true)
                        {
							m_fbUserID = facebook_id;
							m_nTryCount = 0;
							m_targetUrl = facebook_id;
							MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
						}
						else
						{
					        int randomIndex = 1;
							if(facebook_id.Length % 2 == 0) randomIndex = 2;
							texPhoto.mainTexture = rm.GetDefaultImage(ResourceManager.ObjType.Profile, randomIndex);
						}
				        
					}
				}
				else
				{
					// 페이스북 유저
					if (!string.IsNullOrEmpty(facebook_id))
					{
						m_fbUserID = facebook_id;
						m_nTryCount = 0;
						m_targetUrl = UrlData.GetFacebookPhotoUrl(facebook_id);
						MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects data and data.playerData to be non-null.
	/// </summary>
	public virtual void SetData(UserData data)
	{
		Player playerData = data.playerData;
        SetPlayerData(playerData.FBUserID, playerData.NickName, playerData.Country, (playerData.AILevel > 0));
	}

	public virtual void SetPopupProfileData(UserData data)
	{
		if(labelName != null)
		{
			// The "ID : " prefix is added only when the nickname equals the user id.
			if(string.Compare(data.ID.ToString(), data.playerData.NickName) == 0)
			{
				labelName.text = string.Format("ID : {0}", data.playerData.NickName);
			}
		}
	}

	// 데이터 초기화
	public virtual void Clear()
	{
		if(labelName != null) labelName.text = string.Empty;
	}

	// WWW
	void OnCallbackDownload(WWWManager.WWWObject data)
	{
		// A download for an earlier user is dropped. A texture cached earlier is kept, and a later
		// success does not replace it.
		if (data.path != m_targetUrl) return;
		if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
		{
			// www로 받아온 프로필 사용
			if(profilePic == null)
				profilePic = data.www.texture;
			
			if (texPhoto != null)
			{
				texPhoto.mainTexture = profilePic;
			}
		}
		else
		{
			// 재시도 가능회수가 남았는가?
			if (m_nTryCount < TRY_MAX_COUNT)
			{
				++m_nTryCount;
				MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
			}
		}
	}
}
