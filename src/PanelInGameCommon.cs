using UnityEngine;
using Nettention.Proud;
using NetworkCommon;

/// <summary>
/// Base of the mode panels of the HUD: turn banner, timer, item bar, score effects and target
/// indicator. It reads the match from InGameManager each frame: a new turn, the start of a shot,
/// and the shots and penalties waiting to be played.
/// </summary>
public class PanelInGameCommon : UIPopupPanel, IMessageListener
{
	// The item replies MatchNetworkFrame applies to the player data first.
	const RmiID RmiUseItem = (RmiID)1401;
	const RmiID RmiUseItemCancel = (RmiID)1405;

	[SerializeField] protected UIObjectTurn turnUI;
	[SerializeField] protected UIObjectTimer timer;
	[SerializeField] protected UIObjectIngameItem itemUI;
	[SerializeField] protected UIObjectScoreMoveEff scoreMoveEff;
	[SerializeField] protected UIObjectTargetIndicator targetIndicator;
	[SerializeField] protected UIObjectProfileIngame[] profiles;
	[SerializeField] protected UILabel labelNoti;

	protected CommonDefines.PlayRules m_rule;
	protected int m_maxRound;
	protected int m_firePerTurn;
	protected float m_roundTime;
	protected bool m_extraScoreVoice;

	int m_turnIndex = -1;
	int m_shotCount;
	bool m_isReady;
	float m_timeLeft;
	readonly PlayRule.RoundInfo m_roundInfo = new PlayRule.RoundInfo();

	public MessageListener Listener { get; private set; }

	protected virtual UIObjectTurn Turn
	{
		get { return turnUI; }
	}

	void Awake()
	{
		Listener = new MessageListener(this);
	}

	protected override void ReleaseHandler()
	{
		base.ReleaseHandler();
		if (Listener != null)
			Listener.RemoveListener();
	}

	public void SetRule(CommonDefines.PlayRules rule)
	{
		m_rule = rule;
	}

	// Notices left from the previous game go.
	public void SetNotiReset()
	{
		labelNoti.text = string.Empty;
		labelNoti.gameObject.SetActive(false);
		Turn.Clear();
		scoreMoveEff.Clear();
	}

	public void SetData(int max_round, int fire_per_turn, float check_round_time, bool apply_extra_score_voice)
	{
		m_maxRound = max_round;
		m_firePerTurn = fire_per_turn;
		m_roundTime = check_round_time;
		m_extraScoreVoice = apply_extra_score_voice;
		m_turnIndex = -1;
		m_shotCount = 0;
		m_isReady = false;
		timer.Clear();
		targetIndicator.Clear();
		itemUI.SetData();
	}

	public virtual void SetProfileData()
	{
		UserManager users = Singleton<UserManager>.Instance;
		UserData[] datas = new UserData[] { users.LocalUser, users.RivalUser };
		for (int i = 0; i < profiles.Length && i < datas.Length; ++i)
		{
			profiles[i].Clear();
			profiles[i].SetData(datas[i]);
		}
		Turn.SetData(users.RivalUser);
		targetIndicator.Activate();
	}

	public void UpdateEnv(int max_fire_count)
	{
		m_firePerTurn = max_fire_count;
	}

	public virtual void ActivateData(PlayRule.RoundInfo roundInfo, Player next_player)
	{
		Turn.Activate(roundInfo, next_player, m_shotCount == 0);
		foreach (UIObjectProfileIngame profile in profiles)
			profile.SetTurn(next_player);
		itemUI.UpdateData(next_player);
		itemUI.SetItemEffect();
		targetIndicator.UpdateData(m_firePerTurn - m_shotCount % Mathf.Max(1, m_firePerTurn), m_firePerTurn, roundInfo, next_player);
	}

	public void ReadyToShot()
	{
		itemUI.SetPull(true);
	}

	public void ResetPlayData()
	{
		scoreMoveEff.Clear();
	}

	// Drawing the bow hides the item bar; letting go brings it back.
	public void SetInputed(bool pressed)
	{
		itemUI.SetPull(!pressed);
	}

	public void UpdateTime(float time, float rate, bool is_turn)
	{
		timer.ChangePlayer(is_turn);
		timer.SetTime(time, rate);
	}

	public void SetItemButtonClear()
	{
		itemUI.Clear();
	}

	public void SetArrowCount()
	{
		itemUI.SetArrowCount();
	}

	public virtual void PlayStageIntro()
	{
		Turn.Activate(0, m_firePerTurn, null, true);
	}

	public void ShowLastItem(TableHeader.Enum_ItemType type)
	{
		labelNoti.text = I2.Loc.LocalizationManager.GetTermTranslation("Ingame_LastItem_" + type);
		labelNoti.gameObject.SetActive(true);
	}

	void Update()
	{
		InGameManager game = InGameManager.Instance_noneCreate;
		if (game == null || game.MatchInfo == null || !IsIn)
			return;

		// Shots and penalties in arrival order; each one counts toward the set.
		while (game.m_listFireEvent.Count > 0)
		{
			Pack_HitSync hit = game.m_listFireEvent[0];
			game.m_listFireEvent.RemoveAt(0);
			int score = 0;
			foreach (HitInfo info in hit.hitList)
				score += info.point;
			PlayScore(Mathf.Min(score, 10), CommonDefines.ScoreUpdateArgument.None);
		}
		while (game.m_listPenaltyEvent.Count > 0)
		{
			game.m_listPenaltyEvent.RemoveAt(0);
			PlayScore(0, CommonDefines.ScoreUpdateArgument.TimeOut);
		}
		while (game.m_listFire.Count > 0)
		{
			ShootData shot = game.m_listFire[0].Value;
			game.m_listFire.RemoveAt(0);
			targetIndicator.AddHit(false, shot.x, shot.y);
		}

		if (game.TurnIndex != m_turnIndex && game.TurnIndex >= 0)
		{
			m_turnIndex = game.TurnIndex;
			int shots_per_set = Mathf.Max(1, game.MatchInfo.sessionIDs.Count * Mathf.Max(1, m_firePerTurn));
			m_roundInfo.set_count = m_shotCount / shots_per_set;
			InGameUI.Instance.Activate(m_roundInfo, Singleton<UserManager>.Instance.GetPlayerData(game.MatchInfo.sessionIDs[m_turnIndex]));
		}

		bool is_turn = game.IsTurnPlayer(Singleton<UserManager>.Instance.LocalUser.playerData.SessionID);
		if (game.IsReadyToShot != m_isReady)
		{
			m_isReady = game.IsReadyToShot;
			m_timeLeft = m_roundTime;
			if (m_isReady && is_turn)
				InGameUI.Instance.ReadyToShot();
			else
				InGameUI.Instance.ShotInputEnd();
		}
		if (m_isReady && m_roundTime > 0)
		{
			m_timeLeft = Mathf.Max(0, m_timeLeft - Time.deltaTime);
			InGameUI.Instance.UpdateTimer(m_timeLeft, m_timeLeft / m_roundTime, is_turn);
		}
	}

	void PlayScore(int score, CommonDefines.ScoreUpdateArgument arg)
	{
		++m_shotCount;
		scoreMoveEff.PlayNoEffect(score, arg, timer.transform.position);
	}

	// A use is confirmed (the button goes for this turn) or reserved for the next turn.
	[ProtocolMethod(RmiUseItem, eMethodSequence.Second)]
	void OnUseItemResult(Pack_UseItem packet)
	{
		if (packet.sessionID != Singleton<UserManager>.Instance.LocalUser.playerData.SessionID)
			return;
		if (packet.errCode == ErrCode.Succeed)
		{
			itemUI.SetUseBtn(packet.tableID);
			itemUI.SetItemButton();
		}
		else
			itemUI.SetReserveBtn(packet.tableID, packet.errCode == ErrCode.ReservedUseItem);
	}

	[ProtocolMethod(RmiUseItemCancel, eMethodSequence.Second)]
	void OnUseItemCancelResult(Pack_UseItem packet)
	{
		if (packet.sessionID == Singleton<UserManager>.Instance.LocalUser.playerData.SessionID)
			itemUI.SetReserveBtn(packet.tableID, packet.errCode != ErrCode.Succeed);
	}
}
