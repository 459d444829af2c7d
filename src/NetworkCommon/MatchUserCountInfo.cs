/*
 * Per-table counts of waiting and playing users, tagged with a tableID.
 */
namespace NetworkCommon
{
	public class MatchUserCountInfo
	{
		public int tableID;
		public int waitUserCount;
		public int playUserCount;
	}
}
