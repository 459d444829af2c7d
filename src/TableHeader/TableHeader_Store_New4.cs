namespace TableHeader
{
	/// <summary>
	/// A shop entry: what it sells, how many, and its price in chips, cash or money (ProductID set for store products).
	/// </summary>
	public class TableHeader_Store_New4
	{
		public int ID;
		public string ProductID;
		public Enum_ProductFamily ProductFamily;
		public Enum_ShopCategoryType ShopCategory;
		public int ItemTableID;
		public int Amount;
		public long Chip;
		public long Cash;
		public double Price;
	}
}
