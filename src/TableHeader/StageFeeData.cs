namespace TableHeader
{
	/// <summary>
	/// The chips a match stage takes and gives: the entry fee, the rent fee, and the winner's reward.
	/// </summary>
	public class StageFeeData
	{
		public int ID;
		public int EntryFee;
		public int RentFee;
		public int RewardChip;
	}
}
