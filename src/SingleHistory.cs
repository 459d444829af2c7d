using System.Collections.Generic;
using Nettention.Proud;
using TableHeader;

/// <summary>
/// A player's single play progress: for each stage the ticks its clear took (0 while not cleared).
/// </summary>
public class SingleHistory
{
	public long ID;
	public Enum_SinglePlayType Type;
	public List<long> Achievements = new List<long>();

	public void SetMessage(Message msg)
	{
		NetworkCommon.PackableUtil.Read(msg, this);
	}

	public long AchievementByIndex(int index)
	{
		return index >= 0 && index < Achievements.Count ? Achievements[index] : 0;
	}

	public int GetTotalStage()
	{
		return Achievements.Count;
	}

	private int GetClearCount()
	{
		return Achievements.FindAll(r => r > 0).Count;
	}

	/// <summary>
	/// The stage being played, 1 based: the cleared ones plus one when with_next, at most the last.
	/// </summary>
	public int GetChallengeCurrentStage(bool with_next)
	{
		int stage = GetClearCount() + (with_next ? 1 : 0);
		return stage < GetTotalStage() ? stage : GetTotalStage();
	}

	public bool GetChallengeAllClear()
	{
		return GetTotalStage() > 0 && GetClearCount() == GetTotalStage();
	}

	public bool GetChallengeNoneClear()
	{
		return GetClearCount() == 0;
	}
}
