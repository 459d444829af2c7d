/// <summary>
/// Values and small helpers shared by the scripts.
/// </summary>
public static class CommonDefines
{
	public enum GameMode
	{
		None,
		Online,
		Offline,
	}

	public enum MessageType
	{
		OK,
		OKCANCEL,
	}

	public enum Scenes
	{
		Splash,
		Main,
		InGame,
	}

	/// <summary>
	/// Slots of the messages relayed between the players of a match.
	/// </summary>
	public enum RelayProtocol
	{
		OnPull = 1,
		OnFire,
		OnNextShot,
	}

	public enum PlayRules
	{
		Stage,
		Saga,
		Bingo,
		MatchPoints,
		ShootingRace,
		RandomMatch_Classic,
		RandomMatch_Rush,
	}

	public enum TimeoutWarningLevel
	{
		None,
		Warning,
		Danger,
	}

	public enum TutorialType
	{
		None,
		MultiTouch,
		AimSensitivity,
	}

	public enum ScoreUpdateArgument
	{
		None,
		X10,
		TimeOut,
	}

	public enum EPlayerStat
	{
		Chip,
		Cash,
		Exp,
	}

	public enum ESocialType
	{
		GiftChip,
		RequestChip,
		Max,
	}

	public enum ESocialShareType
	{
		Equipment,
		Challenge,
		Saga,
	}

	public enum EUserConfigType
	{
		EnableOnlineStateWhenFriendsNotifyMe,
		EnableNotifySocialFriendOnlineState,
	}

	public enum EChangeServerType
	{
		None,
		FriendBattle,
	}

	/// <summary>
	/// Server group names, in the order GameObjectNetworkFrame maps them to offerwall environments.
	/// </summary>
	public static readonly string[] ServerGroupString = { "DEV", "DEV2", "BP_QA", "MC_QA", "REVIEW", "LIVE" };

	/// <summary>
	/// Store the client was built for, sent at login.
	/// </summary>
	public static string MarketType()
	{
		return InAppManager.Instance.GetStoreType().ToString();
	}

	/// <summary>
	/// Which privacy notice a new player must answer: 1 the consent notice of EU countries, 2 the
	/// notice of Korea, 0 none. Picked by the device language.
	/// </summary>
	public static int ShowPolicy()
	{
		switch (UnityEngine.Application.systemLanguage)
		{
			case UnityEngine.SystemLanguage.German:
			case UnityEngine.SystemLanguage.French:
			case UnityEngine.SystemLanguage.Italian:
			case UnityEngine.SystemLanguage.Spanish:
			case UnityEngine.SystemLanguage.Dutch:
			case UnityEngine.SystemLanguage.Polish:
			case UnityEngine.SystemLanguage.Swedish:
				return 1;
			case UnityEngine.SystemLanguage.Korean:
				return 2;
			default:
				return 0;
		}
	}

	public static bool IsEmptyString(string str)
	{
		return string.IsNullOrEmpty(str);
	}

	/// <summary>
	/// Distance of a shoot-off arrow from the centre, sent in hundredths.
	/// </summary>
	public static float GetShootoffDistance(ushort data)
	{
		return data / 100f;
	}
}
