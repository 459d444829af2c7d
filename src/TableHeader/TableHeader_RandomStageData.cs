namespace TableHeader
{
	/// <summary>
	/// A random-rule stage with its icons.
	/// </summary>
	public class TableHeader_RandomStageData : StageFeeData
	{
		public string EmblemIconName;
		public string BGIconName;
	}
}
