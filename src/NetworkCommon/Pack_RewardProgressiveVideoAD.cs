namespace NetworkCommon
{
	/// <summary>
	/// Request of the reward for a progressive video ad.
	/// </summary>
	public class Pack_RewardProgressiveVideoAD : Packable
	{
		public int SequenceID;
	}
}
