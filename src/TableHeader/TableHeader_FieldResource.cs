namespace TableHeader
{
	/// <summary>
	/// The look of a field: its emblem and background icons.
	/// </summary>
	public class TableHeader_FieldResource
	{
		public int ID;
		public string EmblemIconName;
		public string BGIconName;
	}
}
