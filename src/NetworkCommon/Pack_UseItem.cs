namespace NetworkCommon
{
	/// <summary>
	/// Result of using or cancelling an in-match item.
	/// </summary>
	public class Pack_UseItem : Packable
	{
		public ErrCode errCode;
		public long sessionID;
		public int tableID;
	}
}
