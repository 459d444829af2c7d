using System.Collections.Generic;
using NetworkCommon;

/// <summary>
/// The local player and the rival, the hot deal schedules and what the local player may buy.
/// </summary>
public class UserManager : Singleton<UserManager>
{
	public UserData LocalUser = new UserData();
	public UserData RivalUser = new UserData();
	public bool IsBlockedEmoticon;

	private List<int> m_nonRepurchaseShopIDs = new List<int>();
	private List<HotdealScedule> m_hotdealSchedules = new List<HotdealScedule>();

	/// <summary>
	/// The local user or the rival by session id, null for anyone else.
	/// </summary>
	public UserData GetUserData(long sessionID)
	{
		if (LocalUser.ID == sessionID)
			return LocalUser;
		if (RivalUser.ID == sessionID)
			return RivalUser;
		return null;
	}

	public Player GetPlayerData(long sessionID)
	{
		UserData data = GetUserData(sessionID);
		return data != null ? data.playerData : null;
	}

	public bool IsLocalPlayer(Player player)
	{
		return player != null && player.SessionID == LocalUser.playerData.SessionID;
	}

	/// <summary>
	/// False for a shop entry sold once that the player already bought.
	/// </summary>
	public bool IsPurchasable(int shopID)
	{
		return !m_nonRepurchaseShopIDs.Contains(shopID);
	}

	public void UpdatePurchaseInfo(Pack_NotifyPurchaseInfo packet)
	{
		m_nonRepurchaseShopIDs = new List<int>(packet.listPurchasedNonRepurchaseShopID);
	}

	public bool IsHotdealSchedule(int scheduleID)
	{
		return GetHotdealSchedule(scheduleID) != null;
	}

	public HotdealScedule GetHotdealSchedule(int scheduleID)
	{
		return m_hotdealSchedules.Find(r => r.scheduleID == scheduleID);
	}

	/// <summary>
	/// Adds the schedule, or replaces the one with the same schedule id.
	/// </summary>
	public void UpdateHotdealSchedule(HotdealScedule schedule)
	{
		m_hotdealSchedules.RemoveAll(r => r.scheduleID == schedule.scheduleID);
		m_hotdealSchedules.Add(schedule);
	}

	public void UpdateHotdealSchedule(List<HotdealScedule> list)
	{
		foreach (HotdealScedule schedule in list)
			UpdateHotdealSchedule(schedule);
	}
}
