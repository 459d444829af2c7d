using Nettention.Proud;
using TableHeader;

/// <summary>
/// A player's record in one kind of match: games played (FirstCount) and wins (SecondCount).
/// </summary>
public class PlayHistory
{
	public long ID;
	public Enum_PlayHistoryType Type;
	public int FirstCount;
	public int SecondCount;

	public void SetMessage(Message msg)
	{
		NetworkCommon.PackableUtil.Read(msg, this);
	}
}
