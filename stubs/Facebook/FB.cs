// Stand-in for the Facebook SDK's FB entry point: sign-in succeeds at once as a local test user
// (TestUserId/TestUserName, or the FB_TEST_USER_ID environment variable) whose token lasts
// TestTokenLifetime and is kept until LogOut, even from one launch to the next (AccessToken); a refresh
// gives it 60 days again. Graph calls answer from a small friend list of its own, dialogs report
// success, and the app link is none (the app is never opened from a link). Callbacks run synchronously.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	/// <summary>
	/// The SDK's delegate types and static entry point; the calls that take a callback answer it
	/// with a Result built on the spot, and sign-in state is read only from the stored AccessToken.
	/// </summary>
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static string TestUserId = Environment.GetEnvironmentVariable("FB_TEST_USER_ID") ?? "900001";
		public static string TestUserName = "Tester";
		public static TimeSpan TestTokenLifetime = TimeSpan.FromDays(60);

		private static readonly string[][] s_friends =
		{
			new[] { "900101", "Ann", "Lee", "app" },
			new[] { "900102", "Ben", "Kim", "app" },
			new[] { "900103", "Cat", "Park", "invitable" },
		};

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// This does nothing in the stub, whereas the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = new AccessToken("token-" + TestUserId, TestUserId, DateTime.UtcNow.Add(TestTokenLifetime));
			if (callback != null)
				callback(new Result());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// The method and form data are ignored here. The SDK sends the query to the Graph API,
		/// while this stub looks only at how the query starts.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result result = new Result();
			if (!IsLoggedIn)
				result.Error = "not logged in";
			else if (query.StartsWith("/me?"))
			{
				result.ResultDictionary = new Dictionary<string, object> { { "id", TestUserId }, { "first_name", TestUserName }, { "last_name", "User" }, { "email", TestUserId + "@test.local" } };
			}
			else
			{
				// "/me/friends" lists friends who use the app, "/me/invitable_friends" the others.
				string kind = query.StartsWith("/me/friends") ? "app" : "invitable";
				List<object> data = new List<object>();
				foreach (string[] f in s_friends)
				{
					if (f[3] != kind)
						continue;
					Dictionary<string, object> picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "" } } } };
					data.Add(new Dictionary<string, object> { { "id", f[0] }, { "first_name", f[1] }, { "last_name", f[2] }, { "picture", picture } });
				}
				result.ResultDictionary = new Dictionary<string, object> { { "data", data }, { "paging", new Dictionary<string, object>() } };
			}
			if (callback != null)
				callback(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = new Result();
			result.RequestID = "request-" + DateTime.UtcNow.Ticks;
			result.To = to != null ? new List<string>(to) : new List<string>();
			if (callback != null)
				callback(result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
				callback(new Result());
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			if (callback != null)
				callback(new Result());
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null)
				callback(new Result());
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				Result result = new Result();
				AccessToken token = AccessToken.CurrentAccessToken;
				if (token == null)
					result.Error = "not logged in";
				else
					AccessToken.CurrentAccessToken = new AccessToken(token.TokenString, token.UserId, DateTime.UtcNow.AddDays(60));
				if (callback != null)
					callback(result);
			}
		}
	}
}
