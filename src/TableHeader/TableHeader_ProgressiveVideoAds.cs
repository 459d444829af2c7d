namespace TableHeader
{
	/// <summary>
	/// One step of the progressive video ads and its reward.
	/// </summary>
	public class TableHeader_ProgressiveVideoAds
	{
		public int ID;
		public int RewardID;
	}
}
