using System.Collections.Generic;

namespace NetworkCommon
{
	/// <summary>
	/// The blocks of the bingo board.
	/// </summary>
	public class Pack_NotifyBingoBlockInfo : Packable
	{
		public List<int> blockList = new List<int>();
	}
}
