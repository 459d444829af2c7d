namespace TableHeader
{
	/// <summary>
	/// A reward of chips and cash.
	/// </summary>
	public class TableHeader_Reward
	{
		public int ID;
		public int Chip;
		public int Cash;
	}
}
