namespace NetworkCommon
{
	/// <summary>
	/// Login result: the player's id and key, a one-time key and the game server to join.
	/// </summary>
	public class Pack_Authorization_Result : Packable
	{
		public ErrCode code;
		public string id;
		public string key;
		public string instantGUIDKey;
		public int databaseID;
		public string ip;
		public int port;
	}
}
