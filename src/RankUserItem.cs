/// <summary>
/// One row of a ranking. Record holds the ranking's value: chips won, or for a challenge the clear
/// time in ticks.
/// </summary>
public class RankUserItem
{
	public TableHeader.Enum_RankingType rankType;
	public int periodNumber;
	public long SessionID;
	public string NickName;
	public int SubLeagueID;
	public long Chip;
	public long Record;
	public long StartTimeTicks;
	// Clear time of the previous period, in ticks (0: none).
	public long PreviousClearTick;

	public long GetCallengeClearTicks()
	{
		return Record;
	}
	public long GetStartTimeTicks()
	{
		return StartTimeTicks;
	}
}
