namespace NetworkCommon
{
	/// <summary>
	/// The bingo block the opponent selected.
	/// </summary>
	public class Pack_NotifyOpponentBingoBlockInfo : Packable
	{
		public int selectBlockOffset;
	}
}
