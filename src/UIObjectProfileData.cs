/*
 * Fills a detailed profile panel from a UserData. After the base name, flag and photo setup, it
 * writes the ID line, level and experience gauge, challenge progress and rank, league rank and
 * weekly chips, and win records for three play types. Ranks are found by scanning RankingManager
 * lists for the local user's session ID, so they describe the local user whichever UserData is
 * passed. Label and sprite fields are used directly, so each must be assigned.
 */
using UnityEngine;
using TableHeader;
using System.Collections.Generic;
using System;

public class UIObjectProfileData : UIObjectProfileBase
{
	[SerializeField] private UILabel labelSessionID;
	[SerializeField] private UILabel labelLv;
	[SerializeField] private UILabel labelExp;
	[SerializeField] private UISprite sprExpGauge;
	[SerializeField] private UILabel labelRecordClassic;
	[SerializeField] private UILabel labelRecordRush;
	[SerializeField] private UILabel labelRecordBingo;

	[SerializeField] private UISprite sprLeagueRankIcon;
	[SerializeField] private GameObject objLeagueRankIconDefault;
	[SerializeField] private UILabel labelLeagueRank;
	[SerializeField] private UILabel labelWeeklyWinningChips;
	[SerializeField] private UILabel labelChallengeRank;
	[SerializeField] private UILabel labelWeeklyChallenge;

	public override void SetData(UserData data)
	{
		base.SetData(data);

		// UpdateLeagueRankData sets labelWeeklyWinningChips first. UpdateRecords then writes it
		// again from the same ranking item when one exists.
		UpdateProfileData(data.playerData);
		UpdateChallengeRankData(data);
		UpdateLeagueRankData();
		UpdateRecords(data);
	}

	void UpdateProfileData(Player player)
	{
		// The session ID line is shown only for players with a Facebook ID.
		if(string.IsNullOrEmpty(player.FBUserID))
		{
			labelSessionID.text = string.Empty;
		}
		else
		{
			labelSessionID.text = string.Format("ID : {0}", Convert.ToString(player.SessionID));
		}

		labelLv.text = string.Format("{0}", player.Level);

		TableHeader_UserLevel current =  TableManager.GetData<TableHeader_UserLevel>(TableManager.TableType.UserLevel, player.Level);
		TableHeader_UserLevel next = TableManager.GetData<TableHeader_UserLevel>(TableManager.TableType.UserLevel, player.Level + 1);

		float fExpGaugeRatio = 0.0f;
		// Same within-level ratio as elsewhere: with RequireExp 100 and next 300, Exp 250 gives
		// 0.75 (75%). It stays 0 when either row is missing, and it drives fillAmount directly.
		if(current != null && next != null)
			fExpGaugeRatio = (float)(player.Exp - current.RequireExp) / (float)(next.RequireExp - current.RequireExp);

		labelExp.text = string.Format("{0}%", (int)(fExpGaugeRatio * 100.0f));
		sprExpGauge.fillAmount = fExpGaugeRatio;
	}

	void UpdateLeagueRankData()
	{
		int periodKey = RankingManager.Instance.GetPeriodKeyFromProperty(Enum_RankingType.WinningChipsMyLeague);
		RankUserItem itemMine = RankingManager.Instance.GetMyItem(Enum_RankingType.WinningChipsMyLeague, periodKey);
		List<RankUserItem> data = RankingManager.Instance.GetRankData(Enum_RankingType.WinningChipsMyLeague);
		if(data != null && itemMine != null)
		{
			int nRanking = 0;

			// The loop keeps scanning after a match, so the last matching position wins. Positions
			// are 1-based, so 0 means not found and shows a dash.
			for(int i = 0, size = data.Count; i < size; ++i)
			{
				if(data[i].SessionID == UserManager.Instance.LocalUser.playerData.SessionID)
				{
					nRanking = i + 1;
				}
			}

			if(nRanking > 0)
			{
				labelLeagueRank.text = string.Format("#{0}", nRanking);
			}
			else
			{
				labelLeagueRank.text = "-";
			}

			labelWeeklyWinningChips.text = string.Format("{0:#,0}", itemMine.Chip);

			// The sub-league ID selects the icon row. With no row, the default icon object is
			// shown instead of the sprite.
			TableHeader_DetailInfoAndReward league = TableManager.GetData<TableHeader_DetailInfoAndReward>(TableManager.TableType.DetailInfoAndReward, itemMine.SubLeagueID);
			if(league != null)
			{
				sprLeagueRankIcon.gameObject.SetActive(true);
				objLeagueRankIconDefault.SetActive(false);

				sprLeagueRankIcon.spriteName = league.RankingIconImgID;
			}
			else
			{
				sprLeagueRankIcon.gameObject.SetActive(false);
				objLeagueRankIconDefault.SetActive(true);
			}
		}
		else
		{
			labelLeagueRank.text = "-";
			labelWeeklyWinningChips.text = "0";

			sprLeagueRankIcon.gameObject.SetActive(false);
			objLeagueRankIconDefault.SetActive(true);
		}
	}

	void UpdateChallengeRankData(UserData data)
	{
		// Progress comes from the first Challenge history when one exists. Otherwise the current
		// stage stays 0 and the total is the preset length, which can be 0, giving 0/0.
		int totalStage = 0;
		int curStage = 0;
		// 도전모드도 ServerData 사용.
		if(data.SingleHistories.Exists(r=>r.Type == Enum_SinglePlayType.Challenge))
		{
			SingleHistory history = data.SingleHistories.Find(r=>r.Type == Enum_SinglePlayType.Challenge);
			totalStage = history.GetTotalStage();
			curStage = history.GetChallengeCurrentStage(false);		// Win페이즈 넘어간 상태에서는 +1하지 않는다.
		}
		else
		{
			// 	0개가 될 수 있음
			if(Singleton<GameObjectNetworkFrame>.Instance.challenge_preset != null)
				totalStage = Singleton<GameObjectNetworkFrame>.Instance.challenge_preset.Length;
		}

		labelWeeklyChallenge.text = string.Format("{0}/{1}", curStage, totalStage);

		int periodKey = RankingManager.Instance.GetPeriodKeyFromProperty(Enum_RankingType.Challenge);
		RankUserItem itemMine = RankingManager.Instance.GetMyItem(Enum_RankingType.Challenge, periodKey);
		List<RankUserItem> rankData = RankingManager.Instance.GetRankData(Enum_RankingType.Challenge);
		if(rankData != null && itemMine != null)
		{
			int nRanking = 0;

			// Same last-match, 1-based scan as the league rank.
			for(int i = 0, size = rankData.Count; i < size; ++i)
			{
				if(rankData[i].SessionID == UserManager.Instance.LocalUser.playerData.SessionID)
				{
					nRanking = i + 1;
				}
			}

			if(nRanking > 0)
			{
				labelChallengeRank.text = string.Format("#{0}", nRanking);
			}
			else
			{
				labelChallengeRank.text = "-";
			}
		}
		else
		{
			labelChallengeRank.text = "-";
		}
	}

	void UpdateRecords(UserData data)
	{
		// 수치
		float rate;
		int win_count, total_count;
		GetHistory(data, Enum_PlayHistoryType.ScoreCount, out win_count, out total_count);	// 고스톱

		// 승률
		rate = 0.0f;
		if (total_count > 0)
		{
			// The win rate is truncated to a whole percent: 2 wins of 3 games gives 66.67, shown
			// as 66%.
			rate = (float)win_count / (float)total_count * 100.0f;
		}
		labelRecordClassic.text = string.Format("{0}/{1} ({2}%)", win_count, total_count, (int)rate);

		RankUserItem itemMe = RankingManager.Instance.GetMyItem(Enum_RankingType.WinningChipsMyLeague, RankingManager.Instance.GetPeriodKeyFromProperty(Enum_RankingType.WinningChipsMyLeague));
		if(itemMe != null)
		{
			labelWeeklyWinningChips.text = string.Format("{0:#,0}", itemMe.Chip);
		}
		

		GetHistory(data, Enum_PlayHistoryType.Rush, out win_count, out total_count);		// 4:30
		// 승률
		rate = 0.0f;
		if (total_count > 0)
		{
			rate = (float)win_count / (float)total_count * 100.0f;
		}
		labelRecordRush.text = string.Format("{0}/{1} ({2}%)", win_count, total_count, (int)rate);

		GetHistory(data, Enum_PlayHistoryType.Bingo, out win_count, out total_count);	// 7고
		// 승률
		rate = 0.0f;
		if (total_count > 0)
		{
			rate = (float)win_count / (float)total_count * 100.0f;
		}
		labelRecordBingo.text = string.Format("{0}/{1} ({2}%)", win_count, total_count, (int)rate);
	}

	/// <summary>
	/// FirstCount is read as the total and SecondCount as the wins. With no history of that type,
	/// both stay 0, so the caller's rate stays 0.
	/// </summary>
	void GetHistory(UserData data, Enum_PlayHistoryType type, out int win_count, out int total_count)
	{
		total_count = win_count = 0;

		PlayHistory target = data.Histories.Find(p => p.Type == type);
		if (target != null)
		{
			total_count = target.FirstCount;
			win_count = target.SecondCount;
		}
	}

	public override void Clear ()
	{
		base.Clear();
	}
}
