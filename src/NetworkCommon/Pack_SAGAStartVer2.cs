namespace NetworkCommon
{
	/// <summary>
	/// Start of a saga stage with the hearts held.
	/// </summary>
	public class Pack_SAGAStartVer2 : Packable
	{
		public int i32StageID;
		public int i32HeartCnt;
	}
}
