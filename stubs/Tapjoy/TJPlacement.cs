// Stand-in for the offerwall SDK's placement: a request finds content, which shows and closes at once, unless a
// test sets RequestError to fail it.
namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event System.Action<TJPlacement> OnRequestSuccess;
		public static event System.Action<TJPlacement, string> OnRequestFailure;
		public static event System.Action<TJPlacement> OnContentReady;
		public static event System.Action<TJPlacement> OnContentShow;
		public static event System.Action<TJPlacement> OnContentDismiss;
		public static event System.Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event System.Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		public static string RequestError;

		private string m_name;
		private bool m_ready;

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement { m_name = name };
		}

		public string GetName()
		{
			return m_name;
		}

		public bool IsContentAvailable()
		{
			return m_ready;
		}

		public bool IsContentReady()
		{
			return m_ready;
		}

		public void RequestContent()
		{
			if (!Tapjoy.IsConnected || RequestError != null)
			{
				OnRequestFailure?.Invoke(this, RequestError ?? "not connected");
				return;
			}
			// Success and content-ready fire synchronously within this call, whereas the SDK
			// reports them later, after a network request.
			m_ready = true;
			OnRequestSuccess?.Invoke(this);
			OnContentReady?.Invoke(this);
		}

		public void ShowContent()
		{
			if (!m_ready)
				return;
			m_ready = false;
			OnContentShow?.Invoke(this);
			OnContentDismiss?.Invoke(this);
		}
	}
}
