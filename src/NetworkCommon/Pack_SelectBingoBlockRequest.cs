namespace NetworkCommon
{
	/// <summary>
	/// Selection of a bingo block by its offset on the board.
	/// </summary>
	public class Pack_SelectBingoBlockRequest : Packable
	{
		public int selectBlockOffset;
	}
}
