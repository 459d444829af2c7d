using System;
using System.Collections.Generic;

/// <summary>
/// The web addresses the client reads (server list, maintenance and review texts, images), all made
/// from a base address that the host sets from its settings before the start.
/// </summary>
public static class UrlData
{
	/// <summary>
	/// Base address of the web server, e.g. "http://host:port"; empty means there is none.
	/// </summary>
	public static string ServerUrl = string.Empty;

	/// <summary>
	/// Base address tried for the server list when the first fails; empty means none.
	/// </summary>
	public static string AlternativeServerUrl = string.Empty;

	/// <summary>
	/// The app's store page, opened when the client must be updated; empty means none.
	/// </summary>
	public static string MarketUrl = string.Empty;

	/// <summary>
	/// Address of a player's picture, {0} being the Facebook user id.
	/// </summary>
	public static string FacebookPhotoUrlFormat = "https://graph.facebook.com/{0}/picture?type=square";

	/// <summary>
	/// Index in CommonDefines.ServerGroupString of the server group in use.
	/// </summary>
	public static int ActiveServerIndex = Array.IndexOf(CommonDefines.ServerGroupString, "LIVE");

	private static string Make(string baseUrl, string path)
	{
		return string.IsNullOrEmpty(baseUrl) ? string.Empty : baseUrl.TrimEnd('/') + path;
	}

	public static void SetReviewServer(bool is_review)
	{
		ActiveServerIndex = Array.IndexOf(CommonDefines.ServerGroupString, is_review ? "REVIEW" : "LIVE");
	}

	/// <summary>
	/// The server list of the server whose base address is server.Key, or of ServerUrl for an empty pair.
	/// </summary>
	public static string VServerURL(KeyValuePair<string, int> server)
	{
		return Make(string.IsNullOrEmpty(server.Key) ? ServerUrl : server.Key, "/serverlist");
	}

	public static string VServerAlternativeURL()
	{
		return Make(AlternativeServerUrl, "/serverlist");
	}

	public static string GetMaintenanceUrl()
	{
		return Make(ServerUrl, "/maintenance");
	}

	public static string GetCheckReviewUrl()
	{
		return Make(ServerUrl, "/review");
	}

	public static string GetFirstPurchaseUrl()
	{
		return Make(ServerUrl, "/images/");
	}

	public static string GetFacebookPhotoUrl(string fbUserID)
	{
		return string.Format(FacebookPhotoUrlFormat, fbUserID);
	}

	public static string GetUpdateSagaUrl(long sessionID, JSONSaga saga)
	{
		return Make(ServerUrl, string.Format("/saga?session={0}&stamina={1}&recovertime={2}&time={3}", sessionID, saga.stamina, saga.recovertime, saga.time));
	}
}
