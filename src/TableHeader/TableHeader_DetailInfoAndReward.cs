namespace TableHeader
{
	/// <summary>
	/// A league and its ranking icon.
	/// </summary>
	public class TableHeader_DetailInfoAndReward
	{
		public int ID;
		public string RankingIconImgID;
	}
}
