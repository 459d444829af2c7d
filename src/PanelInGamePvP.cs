using UnityEngine;

/// <summary>
/// Base of the HUDs of games against another player: the rival's turn banner (with shoot-off), the
/// emoticons each side sends, each player's row of set scores with the set points won, and the hit
/// marks on the target. A last set that ends level goes on to a shoot-off, decided by the arrow
/// nearest the centre.
/// </summary>
public class PanelInGamePvP : PanelInGameCommon
{
	const float EMOTICON_TIME = 2f;

	[SerializeField] UIObjectTurnExtend turnPvP;
	[SerializeField] UISprite sprEmoticonMe;
	[SerializeField] UISprite sprEmoticonRival;
	[SerializeField] UIObjectScoreProfile[] scoreProfiles;
	[SerializeField] UIObjectTargetRecordIndicator targetRecord;
	[SerializeField] UIObjectScoreInMatchEff scoreInMatchEff;

	// Row 0 is the local player's, row 1 the rival's.
	readonly int[] m_setScores = new int[2];
	readonly int[] m_setPoints = new int[2];

	protected override UIObjectTurn Turn
	{
		get { return turnPvP; }
	}

	protected override UIObjectTargetIndicator Target
	{
		get { return targetRecord; }
	}

	public override void SetProfileData()
	{
		base.SetProfileData();
		UserManager users = Singleton<UserManager>.Instance;
		scoreProfiles[0].Load(users.LocalUser.playerData, m_maxRound);
		scoreProfiles[1].Load(users.RivalUser.playerData, m_maxRound);
		m_setScores[0] = m_setScores[1] = m_setPoints[0] = m_setPoints[1] = 0;
		scoreInMatchEff.Clear();
	}

	// The shooter's row shows the cursor on the set (none after the last); a shoot-off shows on the
	// banner.
	public override void ActivateData(PlayRule.RoundInfo roundInfo, Player next_player)
	{
		base.ActivateData(roundInfo, next_player);
		int row = Row(next_player.SessionID);
		scoreProfiles[1 - row].InactivateRound();
		if (roundInfo.set_count < m_maxRound)
			scoreProfiles[row].ActivateRound((byte)roundInfo.set_count, m_setScores[row]);
		else
			scoreProfiles[row].InactivateRound();
		if (InGameManager.Instance_noneCreate.IsExtendedMode())
			turnPvP.Activate(1, 1, next_player, false);
	}

	int Row(long sessionID)
	{
		return sessionID == Singleton<UserManager>.Instance.LocalUser.playerData.SessionID ? 0 : 1;
	}

	/// <summary>
	/// The hit counts for its shooter's set; a set won gives 2 points, a level one 1 each. The last
	/// set level starts the shoot-off, where the distance from the centre shows.
	/// </summary>
	protected override void PlayScore(ScoreUpdateData data)
	{
		int set = ShotCount / ShotsPerSet;
		base.PlayScore(data);
		int row = Row(data.shoot_id);
		Vector3 offset = data.hit_pos - data.target_obj.transform.position;
		if (data.arg != CommonDefines.ScoreUpdateArgument.TimeOut)
			Target.AddHit(row == 0, offset.x / data.target_obj.Radius, offset.y / data.target_obj.Radius);
		if (data.is_extratime)
		{
			scoreInMatchEff.Activate(null, data.score, (ushort)(offset.magnitude * 100f), false);
			return;
		}

		m_setScores[row] += data.score;
		scoreProfiles[row].UpdateScore((byte)set, m_setScores[row], m_setPoints[row]);
		if (ShotCount % ShotsPerSet != 0)
			return;

		int diff = m_setScores[0] - m_setScores[1];
		m_setPoints[0] += diff > 0 ? 2 : diff == 0 ? 1 : 0;
		m_setPoints[1] += diff < 0 ? 2 : diff == 0 ? 1 : 0;
		for (int i = 0; i < 2; i++)
		{
			scoreProfiles[i].UpdateScore((byte)set, m_setScores[i], m_setPoints[i]);
			m_setScores[i] = 0;
		}
		if (set + 1 == m_maxRound && m_setPoints[0] == m_setPoints[1])
			InGameManager.Instance_noneCreate.SetExtendedMode(true);
	}

	public void PlayEmoticon(long id, TableHeader.Enum_Emoticon emoticon)
	{
		bool me = id == Singleton<UserManager>.Instance.LocalUser.playerData.SessionID;
		Show(me ? sprEmoticonMe : sprEmoticonRival, emoticon);
	}

	// The AI is always the rival.
	public void PlayAIEmoticon(TableHeader.Enum_Emoticon emoticon)
	{
		Show(sprEmoticonRival, emoticon);
	}

	void Show(UISprite sprite, TableHeader.Enum_Emoticon emoticon)
	{
		sprite.spriteName = "Emoticon_" + emoticon;
		sprite.gameObject.SetActive(true);
		CancelInvoke("HideEmoticons");
		Invoke("HideEmoticons", EMOTICON_TIME);
	}

	void HideEmoticons()
	{
		sprEmoticonMe.gameObject.SetActive(false);
		sprEmoticonRival.gameObject.SetActive(false);
	}
}
