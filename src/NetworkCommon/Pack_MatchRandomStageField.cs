using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The fields drawn for a random or bingo stage.
	/// </summary>
	public class Pack_MatchRandomStageField : Packable
	{
		public int stageID;
		public List<int> fieldList = new List<int>();
	}
}
