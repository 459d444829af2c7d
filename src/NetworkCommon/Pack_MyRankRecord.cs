/*
 * Packable message holding a session ID and RankRecord values keyed by Enum_RankingType, so there
 * is at most one per type.
 */
using System.Collections.Generic;

namespace NetworkCommon
{
	public class Pack_MyRankRecord : Packable
	{
		public long i64SessionID;
		public Dictionary<TableHeader.Enum_RankingType, RankRecord> DicMyRankRecord	= new Dictionary<TableHeader.Enum_RankingType, RankRecord>( );
	}
}
