namespace NetworkCommon
{
	/// <summary>
	/// Auto-recover setting of an item.
	/// </summary>
	public class Pack_ItemUpdate : Packable
	{
		public int tableId;
		public bool flag;
	}
}
