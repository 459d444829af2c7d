namespace NetworkCommon
{
	/// <summary>
	/// An item changed by a purchase or reward, and its amount.
	/// </summary>
	public class ItemUpdateInfo
	{
		public int tableId;
		public int amount;
	}
}
