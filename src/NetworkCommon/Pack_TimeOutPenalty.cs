namespace NetworkCommon
{
	/// <summary>
	/// A player ran out of time for a shot.
	/// </summary>
	public class Pack_TimeOutPenalty : Packable
	{
		public long sessionID;
		public int penalty;
	}
}
