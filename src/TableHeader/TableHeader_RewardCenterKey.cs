namespace TableHeader
{
	/// <summary>
	/// Maps a reward center slot name (a PeriodRewardManager.RewardType) to its reward center row.
	/// </summary>
	public class TableHeader_RewardCenterKey
	{
		public string Key;
		public int RewardCenterID;
	}
}
