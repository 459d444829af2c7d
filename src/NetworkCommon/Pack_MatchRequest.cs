namespace NetworkCommon
{
	/// <summary>
	/// Request of a free match on a PvP stage.
	/// </summary>
	public class Pack_MatchRequest : Packable
	{
		public int pvpTableID;
	}
}
