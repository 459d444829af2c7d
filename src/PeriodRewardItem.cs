/*
 * Holds a reward item's table id and last update time, with the time set through
 * SetLastUpdatedTime.
 */
using System;

public class PeriodRewardItem
{
	protected int _tableId;
	protected DateTime _lastUpdatedTime;

	public PeriodRewardItem()
	{
	}
	public void SetLastUpdatedTime(DateTime time)
	{
		_lastUpdatedTime = time;
	}
	public int TableID
	{
		get { return _tableId; }
	}
	public DateTime LastUpdatedTime
	{
		get { return _lastUpdatedTime; }
	}
}
