using System;
using System.Collections.Generic;
using System.Text.Json;
using NetworkCommon;

/// <summary>
/// State shared by the scenes: game mode, policy flags, the server clock, the stage being played and
/// its fees, gifts, social counts and the progressive video ad step.
/// </summary>
public class GlobalData : Singleton<GlobalData>
{
	public enum ShowPolicyType
	{
		None,
		Ad,
		Offerwall,
	}

	public CommonDefines.GameMode game_mode = CommonDefines.GameMode.None;

	/// <summary>
	/// 0: not answered yet, 1: agreed without targeted ads, 2: agreed to targeted ads.
	/// </summary>
	public int privacy_policy;
	public ShowPolicyType show_policy_type = ShowPolicyType.None;
	public bool show_offlinepopup;
	public bool show_intro_camera = true;
	public bool isFpsCtrl;

	public int selected_pvp_id;
	public int selected_stage_index;
	public int reward_chip;
	public int rent_fee;
	public int entry_fee;

	public int pre_level;
	public bool request_stamina;
	public bool sagadata_download_complete;
	public bool IsAvailableRankInThisVersion;
	public bool HaveFristPurchaseReward;

	public Pack_Gift GiftData = new Pack_Gift();

	private TimeSpan m_timeDiff;
	private bool m_targetAdPopupShown;
	private int m_sequenceID;
	private DateTime m_sequenceResetTime;
	private List<UserPeriodicSocialCountInfo> m_socialCounts = new List<UserPeriodicSocialCountInfo>();
	private List<UserSocialHistoryInfo> m_socialHistories = new List<UserSocialHistoryInfo>();
	private List<UserSocialGiftInfo> m_socialGifts = new List<UserSocialGiftInfo>();

	public bool IsNetPlay()
	{
		return game_mode != CommonDefines.GameMode.Offline;
	}

	/// <summary>
	/// True once a session: the targeted ad question is asked at most once a launch.
	/// </summary>
	public bool ShowTargetAdPopupSession()
	{
		if (m_targetAdPopupShown)
			return false;
		m_targetAdPopupShown = true;
		return true;
	}

	/// <summary>
	/// The targeted ad question comes before an ad until the player has answered it (policy 1).
	/// </summary>
	public bool ShowTargerAdPopup()
	{
		return privacy_policy == 1;
	}

	/// <summary>
	/// Shows what a reward gave in the get-item popup: the first stat gained, else the first item,
	/// else the first item paid back. Nothing gained shows nothing.
	/// </summary>
	public void ShowPopupGainedItemStatus(Dictionary<CommonDefines.EPlayerStat, int> stats, Dictionary<int, int> items, List<ItemUpdateInfo> paybacks)
	{
		PanelPopupGetItem panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupGetItem>("PanelPopupGetItem");
		if (stats != null && stats.Count > 0)
		{
			foreach (KeyValuePair<CommonDefines.EPlayerStat, int> stat in stats)
			{
				panel.SetData(stat.Key, stat.Value);
				break;
			}
		}
		else if (items != null && items.Count > 0)
		{
			foreach (KeyValuePair<int, int> item in items)
			{
				panel.SetData(item.Key, item.Value);
				break;
			}
		}
		else if (paybacks != null && paybacks.Count > 0)
			panel.SetData(paybacks[0].tableId, paybacks[0].amount);
		else
			return;
		UIPopupPanelManager.PlayPopup(panel);
	}

	#region Server clock
	/// <summary>
	/// Keeps the offset between the server's UTC clock and this device's.
	/// </summary>
	public void SetTimeDiff(DateTime serverTime)
	{
		m_timeDiff = serverTime - DateTime.UtcNow;
	}

	public DateTime GetServerTime()
	{
		return DateTime.UtcNow + m_timeDiff;
	}

	/// <summary>
	/// Time left as "h:mm:ss", or "mm:ss" under an hour; a past time shows "00:00".
	/// </summary>
	public string GetEndinTime(TimeSpan time)
	{
		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;
		if (time.TotalHours >= 1)
			return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
	}

	/// <summary>
	/// Cool time of the reward center as "hh:mm:ss".
	/// </summary>
	public string GetRewardCenterTime(TimeSpan time)
	{
		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// A challenge record as "mm:ss.ff", with the hours before when there are some ("h:mm:ss.ff").
	/// </summary>
	public string GetChallengeRecordTime(TimeSpan time)
	{
		if (time < TimeSpan.Zero)
			time = TimeSpan.Zero;
		string record = string.Format("{0:00}:{1:00}.{2:00}", time.Minutes, time.Seconds, time.Milliseconds / 10);
		return time.TotalHours >= 1 ? string.Format("{0}:{1}", (int)time.TotalHours, record) : record;
	}
	#endregion

	#region Saga data
	private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// The saga stamina saved on the device, null when none is.
	/// </summary>
	public JSONSaga GetSagaDataInLocal()
	{
		string json = Singleton<LocalData>.Instance.LoadString(LocalData.DataType.SagaData, string.Empty);
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			return JsonSerializer.Deserialize<JSONSaga>(json, s_jsonOptions);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public void SaveSagaDataInLocal(JSONSaga data)
	{
		Singleton<LocalData>.Instance.SaveString(LocalData.DataType.SagaData, JsonSerializer.Serialize(data, s_jsonOptions));
	}
	#endregion

	#region Gifts and social
	public void RemoveGift(long giftID)
	{
		GiftData.list.RemoveAll(r => r.id == giftID);
	}

	/// <summary>
	/// Keeps one count a social type, the latest.
	/// </summary>
	public void AddSocialCount(List<UserPeriodicSocialCountInfo> list)
	{
		foreach (UserPeriodicSocialCountInfo info in list)
		{
			m_socialCounts.RemoveAll(r => r.eSocialType == info.eSocialType);
			m_socialCounts.Add(info);
		}
	}

	/// <summary>
	/// Keeps one history a friend and social type, the latest.
	/// </summary>
	public void AddSocialHistory(List<UserSocialHistoryInfo> list)
	{
		foreach (UserSocialHistoryInfo info in list)
		{
			m_socialHistories.RemoveAll(r => r.strFriendFBID == info.strFriendFBID && r.eSocialType == info.eSocialType);
			m_socialHistories.Add(info);
		}
	}

	public void AddSocialGiftInfo(List<UserSocialGiftInfo> list)
	{
		foreach (UserSocialGiftInfo info in list)
		{
			if (!m_socialGifts.Exists(r => r.i64GiftID == info.i64GiftID))
				m_socialGifts.Add(info);
		}
	}

	public void RemoveSocialGift(long giftID)
	{
		m_socialGifts.RemoveAll(r => r.i64GiftID == giftID);
	}

	/// <summary>
	/// True when the friend can be sent that social action again: no history, or its cool time is over.
	/// </summary>
	public bool CheckSocialCoolTime(string fbUserID, CommonDefines.ESocialType type)
	{
		UserSocialHistoryInfo history = m_socialHistories.Find(r => r.strFriendFBID == fbUserID && r.eSocialType == type);
		return history == null || history.i64ResetCoolTimeTicks <= GetServerTime().Ticks;
	}
	#endregion

	#region Progressive video ads
	/// <summary>
	/// Keeps the step of the progressive video ads; the steps start again at the next server day.
	/// </summary>
	public void SetProgressiveVideoADInfo(Pack_NotifyProgressiveVideoADInfo packet)
	{
		m_sequenceID = packet.SequenceID;
		m_sequenceResetTime = GetServerTime().Date.AddDays(1);
	}

	public int SequenceID()
	{
		return m_sequenceID;
	}

	public DateTime SequenceResetTime()
	{
		return m_sequenceResetTime;
	}
	#endregion
}
