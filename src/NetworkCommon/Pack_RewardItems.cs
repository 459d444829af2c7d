namespace NetworkCommon
{
	/// <summary>
	/// Receipt of one gift; rewardID is the id of the gift received.
	/// </summary>
	public class Pack_RewardItems : Packable
	{
		public long rewardID;
	}
}
