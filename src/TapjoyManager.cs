/// <summary>
/// Holds the offerwall settings for the server group the game server reports.
/// </summary>
public class TapjoyManager : Singleton<TapjoyManager>
{
	public enum serverType
	{
		DEV,
		BP_QA,
		MC_QA,
		REVIEW,
		LIVE,
	}

	// Null until the server group is known.
	public serverType? ServerType { get; private set; }

	public void SetTapjoy(serverType type)
	{
		ServerType = type;
	}

	public string TJPlacementName
	{
		get { return "Offerwall"; }
	}

	// The live group has its own SDK key; the test groups share one.
	public string TJSDKKey
	{
		get { return ServerType == serverType.LIVE ? "offerwall-live" : "offerwall-test"; }
	}
}
