using System.Collections.Generic;
using NetworkCommon;
using TableHeader;

/// <summary>
/// The ranking periods, the rows of each ranking and the local player's own rows by ranking and period.
/// </summary>
public class RankingManager : Singleton<RankingManager>
{
	private List<RankProperty> m_properties = new List<RankProperty>();
	private Dictionary<Enum_RankingType, List<RankUserItem>> m_rankData = new Dictionary<Enum_RankingType, List<RankUserItem>>();
	private List<RankUserItem> m_myItems = new List<RankUserItem>();

	public void SetRankProperty(List<RankProperty> list)
	{
		m_properties = list;
	}

	public List<RankProperty> GetRankProperty()
	{
		return m_properties;
	}

	/// <summary>
	/// The latest period of the ranking, 0 when it has none.
	/// </summary>
	public int GetPeriodKeyFromProperty(Enum_RankingType type)
	{
		int period = 0;
		foreach (RankProperty property in m_properties)
		{
			if (property.rankType == type && property.periodNumber > period)
				period = property.periodNumber;
		}
		return period;
	}

	public void SetRankData(Enum_RankingType type, List<RankUserItem> list)
	{
		m_rankData[type] = list;
	}

	public List<RankUserItem> GetRankData(Enum_RankingType type)
	{
		List<RankUserItem> list;
		return m_rankData.TryGetValue(type, out list) ? list : null;
	}

	/// <summary>
	/// Keeps the row as the local player's for its ranking and period, in place of an older one.
	/// </summary>
	public void SetMyItem(RankUserItem item)
	{
		m_myItems.RemoveAll(r => r.rankType == item.rankType && r.periodNumber == item.periodNumber);
		m_myItems.Add(item);
	}

	public void SetMyItem(List<RankUserItem> list)
	{
		foreach (RankUserItem item in list)
			SetMyItem(item);
	}

	public RankUserItem GetMyItem(Enum_RankingType type, int period)
	{
		return m_myItems.Find(r => r.rankType == type && r.periodNumber == period);
	}

	/// <summary>
	/// Forgets the local player's challenge rows once the challenge is reset.
	/// </summary>
	public void SetMyItemChallengeReset()
	{
		m_myItems.RemoveAll(r => r.rankType == Enum_RankingType.Challenge);
	}
}
