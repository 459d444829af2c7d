using UnityEngine;
using Nettention.Proud;
using NetworkCommon;

/// <summary>
/// Base of the mode panels of the HUD: turn banner, timer, item bar, score effects and target
/// indicator. It reads the match from InGameManager each frame: a new turn, the start of a shot
/// with its wind, and the hits and penalties waiting to be played.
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

	protected virtual UIObjectTargetIndicator Target
	{
		get { return targetIndicator; }
	}

	// Shots played so far, the set they make, and the shots of a set.
	protected int ShotCount
	{
		get { return m_shotCount; }
	}

	protected int ShotsPerSet
	{
		get
		{
			InGameManager game = InGameManager.Instance_noneCreate;
			return Mathf.Max(1, game.MatchInfo.sessionIDs.Count * Mathf.Max(1, m_firePerTurn));
		}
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
		Target.Clear();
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
		Target.Activate();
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
		Target.UpdateData(m_firePerTurn - m_shotCount % Mathf.Max(1, m_firePerTurn), m_firePerTurn, roundInfo, next_player);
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

		// Hits and penalties in arrival order; each one counts toward the set.
		while (game.m_listScoreUpdate.Count > 0)
		{
			ScoreUpdateData data = game.m_listScoreUpdate[0];
			game.m_listScoreUpdate.RemoveAt(0);
			PlayScore(data);
		}

		bool new_turn = game.TurnIndex != m_turnIndex && game.TurnIndex >= 0;
		if (new_turn)
		{
			m_turnIndex = game.TurnIndex;
			m_roundInfo.set_count = m_shotCount / ShotsPerSet;
			InGameUI.Instance.Activate(m_roundInfo, Singleton<UserManager>.Instance.GetPlayerData(game.MatchInfo.sessionIDs[m_turnIndex]));
		}

		// Each shot gets the round time; the player's own gets the field's new wind, shown while
		// aiming. A hit and the next round can come in one frame, so a new turn counts too.
		bool is_turn = game.IsTurnPlayer(Singleton<UserManager>.Instance.LocalUser.playerData.SessionID);
		if (game.IsReadyToShot != m_isReady || new_turn)
		{
			m_isReady = game.IsReadyToShot;
			m_timeLeft = m_roundTime;
			game.SetWindBreak(false);
			if (m_isReady && is_turn)
			{
				InGameUI.Instance.ReadyToShot();
				EventManager.ExecuteEvent_ChangeWind(VolatileMonoSingleton<FieldManager>.Instance.DrawWind());
			}
			else
				InGameUI.Instance.ShotInputEnd();
		}
		if (m_isReady && m_roundTime > 0)
		{
			m_timeLeft = Mathf.Max(0, m_timeLeft - Time.deltaTime);
			InGameUI.Instance.UpdateTimer(m_timeLeft, m_timeLeft / m_roundTime, is_turn);
		}
	}

	protected virtual void PlayScore(ScoreUpdateData data)
	{
		++m_shotCount;
		scoreMoveEff.PlayNoEffect(Mathf.Min(data.score, 10), data.arg, timer.transform.position);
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
			// The first slot's item stops the wind for this shot.
			TableHeader.TableHeader_Store_New4 windStop = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, VolatileMonoSingleton<FieldManager>.Instance.GetConsumableItemIds().Split(',')[0]);
			if (windStop != null && windStop.ItemTableID == packet.tableID)
			{
				InGameManager.Instance_noneCreate.SetWindBreak(true);
				EventManager.ExecuteEvent_ChangeWind(Vector3.zero);
			}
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
