using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The stage and the players of a match.
	/// </summary>
	public class Pack_MatchInfo : Packable
	{
		public int pvpTableID;
		public List<long> sessionIDs = new List<long>();
	}
}
