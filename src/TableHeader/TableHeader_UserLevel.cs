namespace TableHeader
{
	/// <summary>
	/// A player level and the total exp it needs.
	/// </summary>
	public class TableHeader_UserLevel
	{
		public int ID;
		public long RequireExp;
	}
}
