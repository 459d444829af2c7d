namespace TableHeader
{
	/// <summary>
	/// A reward center slot: its reward and the cool time between two receipts ("hh:mm:ss" or "d.hh:mm:ss").
	/// </summary>
	public class TableHeader_RewardCenter_New
	{
		public int ID;
		public int RewardID;
		public string CoolTime;
	}
}
