namespace NetworkCommon
{
	/// <summary>
	/// One ranking period of a ranking type.
	/// </summary>
	public class RankProperty
	{
		public TableHeader.Enum_RankingType rankType;
		public int periodNumber;
		public long endDateTicks;
	}
}
