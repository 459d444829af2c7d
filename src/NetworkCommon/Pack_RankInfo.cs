namespace NetworkCommon
{
	/// <summary>
	/// Request of one ranking type's records for a period.
	/// </summary>
	public class Pack_RankInfo : Packable
	{
		public TableHeader.Enum_RankingType rankType;
		public int periodNumber;
	}
}
