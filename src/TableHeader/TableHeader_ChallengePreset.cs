namespace TableHeader
{
	/// <summary>
	/// A challenge preset: its stage ids, comma separated.
	/// </summary>
	public class TableHeader_ChallengePreset
	{
		public int ID;
		public string ChallengeIds;
	}
}
