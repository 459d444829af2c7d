/// <summary>
/// The rule a match is played by.
/// </summary>
public class PlayRule
{
	/// <summary>
	/// Where a match stands when a turn begins; set_count is the zero-based set.
	/// </summary>
	public class RoundInfo
	{
		public int set_count;
	}
}
