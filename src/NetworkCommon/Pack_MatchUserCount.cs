/*
 * Packable list of per-table MatchUserCountInfo wait and play counts, starting empty.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_MatchUserCount : Packable
	{
		public List<MatchUserCountInfo> lists = new List<MatchUserCountInfo>();
	}
}
