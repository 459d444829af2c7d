namespace TableHeader
{
	/// <summary>
	/// The look of an arrow item.
	/// </summary>
	public class TableHeader_ArrowResource
	{
		public int ID;
		public string ResourceName;
	}
}
