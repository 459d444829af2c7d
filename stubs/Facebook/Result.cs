// Stand-in for the Facebook SDK's result object: what the stand-in's calls answer.
using System.Collections.Generic;

namespace Facebook.Unity
{
	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppLinkResult, IAccessTokenRefreshResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
	}
}
