/*
 * Adds the rival's name and profile photo to the turn marker. SetData formats the name through a
 * localized template, falling back to the bare nickname. It reuses the cached photo while the
 * rival ID matches the last one; otherwise it shows a default image and, where possible, starts a
 * download. An AI rival whose ID is an http or https URL is downloaded from that URL, and any
 * other AI rival gets one of two default images chosen by ID length. A human rival with an ID has
 * their Facebook photo downloaded. OnCallbackDownload ignores stale responses, caches the texture
 * and retries failed downloads.
 */
using UnityEngine;

public class UIObjectTurnPvP : UIObjectTurn
{
    [SerializeField] private UITexture texPhoto;
    [SerializeField] private UILabel labelName;
    /// <summary>
    /// Cached downloaded photo, kept while the rival ID stays the same.
    /// </summary>
    private Texture2D profilePic;
    /// <summary>
    /// URL of the current download; responses for any other path are dropped.
    /// </summary>
    private string m_targetUrl;
    /// <summary>
    /// Retry count for the current download, reset to 0 whenever a new one starts.
    /// </summary>
    private int m_nTryCount;
    /// <summary>
    /// Rival ID whose photo is cached or being fetched; empty when there is none.
    /// </summary>
    private string m_fbUserID = string.Empty;
    const int TRY_MAX_COUNT = 3;

    public override void SetData(UserData data)
    {
        base.SetData(data);
        Player target_player = data.playerData;

        if(labelName != null)
        {
            string name;
            if(I2.Loc.LocalizationManager.TryGetTermTranslation("Ingame_TurnRivalName", out name))
            {
                labelName.text = string.Format(name, data.playerData.NickName);
            }
            else
            {
                labelName.text = data.playerData.NickName;
            }
        }

        if (texPhoto != null)
        {
            // A missing or different ID drops the cache, so the previous rival's photo is not
            // shown.
            if (string.IsNullOrEmpty(target_player.FBUserID) || string.Compare(m_fbUserID, target_player.FBUserID) != 0)
            {
                m_fbUserID = string.Empty;
                profilePic = null;
                m_targetUrl = null;
            }

            if (profilePic != null)
            {
                texPhoto.mainTexture = profilePic;
            }
            else
            {
                // The default image goes up first and is replaced only when a download succeeds.
                texPhoto.mainTexture = MonoSingleton<ResourceManager>.Instance.GetDefaultProfileImg(target_player.NickName, target_player.AILevel > 0 ? true : false);
                if (target_player.AILevel > 0)
                {
                    if (string.IsNullOrEmpty(target_player.FBUserID) == false)
                    {
                        string lower_key = target_player.FBUserID.ToLower();
                        if (lower_key.Contains("http://") || lower_key.Contains("https://"))
                        {
                            m_fbUserID = target_player.FBUserID;

                            // Downloads start only while this component is enabled; otherwise the
                            // default image stays.
                            if (enabled == true)
                            {
                                this.m_nTryCount = 0;
                                m_targetUrl = target_player.FBUserID;
                                MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
                            }
                        }
                        else
                        {
                            int idx = 1;
                            // An even ID length picks default image 2 and an odd length picks 1,
                            // e.g. a 5-character ID gets image 1.
                            if (target_player.FBUserID.Length % 2 == 0)
                                idx = 2;

                            this.texPhoto.mainTexture = MonoSingleton<ResourceManager>.Instance.GetDefaultImage(ResourceManager.ObjType.Profile, idx);
                        }
                    }
                }
                else if (string.IsNullOrEmpty(target_player.FBUserID) == false)
                {
                    m_fbUserID = target_player.FBUserID;

                    if (enabled == true)
                    {
                        this.m_nTryCount = 0;
                        m_targetUrl = UrlData.GetFacebookPhotoUrl(target_player.FBUserID);
                        MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
                    }
                }
            }
        }

    }

    private void OnCallbackDownload(WWWManager.WWWObject data)
    {
        // A download for an earlier rival is dropped.
        if (data.path != m_targetUrl)
            return;
        if (MonoSingleton<WWWManager>.Instance.IsSuccess(data))
        {
            // Keeps the first texture received; a later success does not replace it.
            if (profilePic == null)
            {
                profilePic = data.www.texture;
            }
            if (texPhoto != null)
            {
                texPhoto.mainTexture = profilePic;
            }
        }
        else
        {
            // With TRY_MAX_COUNT 3, a URL is requested up to four times: the first request plus
            // three retries.
            if (this.m_nTryCount < TRY_MAX_COUNT)
            {
                ++this.m_nTryCount;
                MonoSingleton<WWWManager>.Instance.LoadWWWAsync(m_targetUrl, OnCallbackDownload);
            }
        }
    }
}
