using System;
using System.Collections.Generic;
using NetworkCommon;
using TableHeader;

/// <summary>
/// When each period reward and video ad was last received, and the cool time left before the next:
/// a reward's reward center row (RewardCenterKey by its RewardType name) holds its cool time.
/// </summary>
public class PeriodRewardManager : Singleton<PeriodRewardManager>
{
	public enum RewardType
	{
		None,
		FreeChip,
		Video,
		FreeChipVideo,
		SuccessiveVideo,
		VideoAd_FreeSpin,
	}

	// Last receipt time by reward center id.
	private Dictionary<int, DateTime> m_lastTimes = new Dictionary<int, DateTime>();

	public void UpdateRewardTicks(Pack_PeriodRewardItem packet)
	{
		foreach (PeriodRewardItem item in packet.list)
			m_lastTimes[item.TableID] = item.LastUpdatedTime;
	}

	public void UpdateRewardTick(VideoAd videoAd)
	{
		m_lastTimes[videoAd.tableID] = videoAd.updateDateTime;
	}

	/// <summary>
	/// Time left before the reward can be received again, negative once the cool time is over and
	/// zero when never received; id names the reward center row directly, 0 takes the type's.
	/// </summary>
	public TimeSpan GetCooldownTime(RewardType type, int id = 0)
	{
		if (id == 0)
		{
			TableHeader_RewardCenterKey key = TableManager.GetData<TableHeader_RewardCenterKey>(TableManager.TableType.RewardCenterKey, type.ToString());
			if (key == null)
				return TimeSpan.Zero;
			id = key.RewardCenterID;
		}
		TableHeader_RewardCenter_New data = TableManager.GetData<TableHeader_RewardCenter_New>(TableManager.TableType.RewardCenter_New, id);
		DateTime last;
		if (data == null || !m_lastTimes.TryGetValue(id, out last))
			return TimeSpan.Zero;

		return last + StaticUtil.StringToTimeSpan(data.CoolTime) - Singleton<GlobalData>.Instance.GetServerTime();
	}

	public bool IsAvailable(RewardType type)
	{
		return GetCooldownTime(type) <= TimeSpan.Zero;
	}
}
