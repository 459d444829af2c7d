namespace TableHeader
{
	/// <summary>
	/// An item: its kind and the terms of its name and description.
	/// </summary>
	public class TableHeader_ItemBase
	{
		public int ID;
		public Enum_ItemType ItemType;
		public string ItemDisplayName;
		public string ItemDisplayDesc;
	}
}
