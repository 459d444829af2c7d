namespace NetworkCommon
{
	/// <summary>
	/// End of a match; needPropertyUpdate asks for the rank properties again.
	/// </summary>
	public class Pack_MatchEnd : Packable
	{
		public long winnerSessionID;
		public bool needPropertyUpdate;
	}
}
