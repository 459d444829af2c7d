// Stand-in for the Facebook SDK's result interfaces, one per kind of call.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppLinkResult : IResult
	{
	}

	public interface IAccessTokenRefreshResult : IResult
	{
	}
}
