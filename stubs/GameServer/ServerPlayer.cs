// Stand-in for the game server's account record: what it keeps per player.
namespace GameServerStandIn
{
	public class ServerPlayer
	{
		public string Id;
		public string Key;
		public string InstantKey;
		public int DatabaseID;
	}
}
