namespace TableHeader
{
	/// <summary>
	/// A setting: its key and its value as text.
	/// </summary>
	public class TableHeader_CommonConfig
	{
		public string Key;
		public string Value1;
	}
}
