namespace TableHeader
{
	/// <summary>
	/// A PvP stage and the field it is played on.
	/// </summary>
	public class TableHeader_PvPStageInfo_New3 : StageFeeData
	{
		public int FieldDataID;
	}
}
