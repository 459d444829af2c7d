using Nettention.Proud;

namespace app
{
	/// <summary>
	/// Ids of the social replies the friend popups handle, equal to GameObjectNetworkFrame's.
	/// </summary>
	public static class PID
	{
		public const RmiID _C2S_REP_FRIENDS_INFO_IN_PAGE = (RmiID)3500;
	}
}
