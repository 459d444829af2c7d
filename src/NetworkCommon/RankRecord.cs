namespace NetworkCommon
{
	/// <summary>
	/// The player's own record in one ranking period.
	/// </summary>
	public class RankRecord
	{
		public int periodNumber;
		public int rank;
		public long score;
	}
}
