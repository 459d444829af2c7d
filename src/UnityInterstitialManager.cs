/// <summary>
/// Interstitial ads: started once the player's consent value is known.
/// </summary>
public class UnityInterstitialManager : Singleton<UnityInterstitialManager>
{
	public bool IsInitialized { get; private set; }

	public void Init()
	{
		IsInitialized = true;
	}
}
