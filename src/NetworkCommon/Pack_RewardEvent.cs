namespace NetworkCommon
{
	/// <summary>
	/// Notice of a reward event.
	/// </summary>
	public class Pack_RewardEvent : Packable
	{
		public int eventID;
	}
}
