/// <summary>
/// Rewarded video ads: started once the player's consent value is known, then told that value.
/// </summary>
public class UnityAdsManager : Singleton<UnityAdsManager>
{
	// Value 2 of the privacy policy is the player's consent to personalised ads.
	private const short CONSENT = 2;

	public bool IsInitialized { get; private set; }
	// Null until SetGDPR has run.
	public bool? GdprConsent { get; private set; }

	public void Init()
	{
		IsInitialized = true;
	}

	public void SetGDPR()
	{
		GdprConsent = Singleton<GlobalData>.Instance.privacy_policy == CONSENT;
	}

	/// <summary>
	/// Plays a rewarded video. This build has no ad network, so the video ends at once, watched:
	/// the type's reward is asked of the server.
	/// </summary>
	public void ShowAds(PeriodRewardManager.RewardType type)
	{
		TableHeader.TableHeader_RewardCenterKey key = TableManager.GetData<TableHeader.TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, type.ToString());
		if (key != null)
			Singleton<GameObjectNetworkFrame>.Instance.RequestRecvPeriodReward(key.RewardCenterID);
	}

	/// <summary>
	/// A video whose end is told to target.Key by OnVideoComplete(type, target.Value) instead.
	/// </summary>
	public void ShowAds(PeriodRewardManager.RewardType type, System.Collections.Generic.KeyValuePair<UnityEngine.GameObject, int> target)
	{
		target.Key.SendMessage("OnVideoComplete", new System.Collections.Generic.KeyValuePair<PeriodRewardManager.RewardType, int>(type, target.Value));
	}
}
