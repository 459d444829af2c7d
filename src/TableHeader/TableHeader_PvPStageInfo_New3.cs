namespace TableHeader
{
	/// <summary>
	/// A PvP stage, the field it is played on, and how: its rule, its sets and the shots of a turn.
	/// </summary>
	public class TableHeader_PvPStageInfo_New3 : StageFeeData
	{
		public int FieldDataID;
		public CommonDefines.PlayRules PlayRule;
		public int MaxRound;
		public int FirePerTurn;
	}
}
