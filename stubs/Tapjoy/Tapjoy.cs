// Stand-in for the offerwall SDK's Tapjoy class: records the SDK key; Connect always succeeds.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event System.Action OnConnectSuccess;
		public static event System.Action OnConnectFailure;

		public static bool IsConnected { get; private set; }
		public static string SdkKey { get; private set; }

		public static void Connect(string sdkKey)
		{
			SdkKey = sdkKey;
			if (string.IsNullOrEmpty(sdkKey))
			{
				OnConnectFailure?.Invoke();
				return;
			}
			IsConnected = true;
			OnConnectSuccess?.Invoke();
		}

		public static void SetUserID(string userId)
		{
		}

		public static void SetUserConsent(string consent)
		{
		}

		public static void SubjectToGDPR(bool subject)
		{
		}
	}
}
