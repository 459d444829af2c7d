namespace NetworkCommon
{
	/// <summary>
	/// How many progressive video ads the player has watched.
	/// </summary>
	public class Pack_NotifyProgressiveVideoADInfo : Packable
	{
		public int SequenceID;
	}
}
