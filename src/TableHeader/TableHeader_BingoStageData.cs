namespace TableHeader
{
	/// <summary>
	/// A bingo stage with its icons.
	/// </summary>
	public class TableHeader_BingoStageData : StageFeeData
	{
		public string EmblemIconName;
		public string BGIconName;
	}
}
