/*
 * Packable message pairing a session ID with a list of RankUserItem entries.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_MyRecord : Packable
	{
		public long sessionID;
		public List<RankUserItem> list = new List<RankUserItem>();
	}
}
