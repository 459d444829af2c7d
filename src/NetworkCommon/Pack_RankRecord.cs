using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The rows of one ranking type.
	/// </summary>
	public class Pack_RankRecord : Packable
	{
		public ErrCode code;
		public TableHeader.Enum_RankingType rankType;
		public List<RankUserItem> list = new List<RankUserItem>();
	}
}
