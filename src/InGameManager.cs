using System.Collections.Generic;

/// <summary>
/// Keeps the state of the running match as the match notices give it; the HUD reads it from here.
/// </summary>
public class InGameManager : VolatileMonoSingleton<InGameManager>
{
	public NetworkCommon.Pack_MatchInfo MatchInfo { get; private set; }
	public NetworkCommon.Pack_MatchRandomStageField RandomStageField { get; private set; }
	public NetworkCommon.Pack_NotifyBingoBlockInfo BingoBlockInfo { get; private set; }
	public NetworkCommon.Pack_MatchEnd GameEnd { get; private set; }
	public int StartTeamIndex { get; private set; } = -1;
	// Index in MatchInfo.sessionIDs of the player whose turn it is; -1 before the start.
	public int TurnIndex { get; private set; } = -1;
	public bool IsPlayerOut { get; private set; }
	public bool IsReadyToShot { get; private set; }

	// Shot and penalty notices wait here in arrival order until the HUD plays them.
	public readonly List<NetworkCommon.Pack_HitSync> m_listFireEvent = new List<NetworkCommon.Pack_HitSync>();
	public readonly List<NetworkCommon.Pack_TimeOutPenalty> m_listPenaltyEvent = new List<NetworkCommon.Pack_TimeOutPenalty>();
	// Relayed from the other players: who is drawing the bow, and the shots they fired.
	public readonly Dictionary<long, bool> m_dicPull = new Dictionary<long, bool>();
	public readonly List<KeyValuePair<long, NetworkCommon.ShootData>> m_listFire = new List<KeyValuePair<long, NetworkCommon.ShootData>>();

	// A shoot-off after the last set, and a wind-stop item in force this turn; the HUD sets both.
	bool m_isExtendedMode;
	bool m_isWindBreak;
	// The local player's aim and the drags that steer it while it is the local player's shot.
	AimController m_aim;
	InputManager m_input;
	bool m_isAiming;

	public bool IsExtendedMode()
	{
		return m_isExtendedMode;
	}

	public void SetExtendedMode(bool enabled)
	{
		m_isExtendedMode = enabled;
	}

	public bool GetWindBreak()
	{
		return m_isWindBreak;
	}

	public void SetWindBreak(bool enabled)
	{
		m_isWindBreak = enabled;
	}

	public void SetAim(AimController aim, InputManager input)
	{
		m_aim = aim;
		m_input = input;
		m_isAiming = false;
	}

	void Update()
	{
		if (m_aim == null)
			return;
		bool aiming = IsReadyToShot && IsTurnPlayer(Singleton<UserManager>.Instance.LocalUser.playerData.SessionID);
		if (aiming == m_isAiming)
			return;
		m_isAiming = aiming;
		if (aiming)
		{
			m_aim.OnReady();
			m_input.SetEvent(pos => m_aim.BeginTouch(), null, pos => m_aim.EndTouch());
		}
		else
		{
			m_input.Clear();
			m_aim.OnDeactive();
		}
	}

	public void SetMatchInfo(NetworkCommon.Pack_MatchInfo packet)
	{
		MatchInfo = packet;
	}

	public void SetStartTeamIndex(int index)
	{
		StartTeamIndex = index;
		TurnIndex = index;
		IsReadyToShot = true;
	}

	public void SetMatchRandomInfo(NetworkCommon.Pack_MatchRandomStageField packet)
	{
		RandomStageField = packet;
	}

	public void SetBingoBlockInfo(NetworkCommon.Pack_NotifyBingoBlockInfo packet)
	{
		BingoBlockInfo = packet;
	}

	public void SetFireEvent(NetworkCommon.Pack_HitSync packet)
	{
		m_listFireEvent.Add(packet);
		// A shot ends the turn; the next one waits for the round sync.
		PassTurn(packet.sessionID);
	}

	public void SetPenaltyEvent(NetworkCommon.Pack_TimeOutPenalty packet)
	{
		m_listPenaltyEvent.Add(packet);
		PassTurn(packet.sessionID);
	}

	public bool IsTurnPlayer(long sessionID)
	{
		return MatchInfo != null && TurnIndex >= 0 && TurnIndex < MatchInfo.sessionIDs.Count && MatchInfo.sessionIDs[TurnIndex] == sessionID;
	}

	// The turn goes to the player after the one who shot.
	private void PassTurn(long sessionID)
	{
		IsReadyToShot = false;
		if (MatchInfo == null || MatchInfo.sessionIDs.Count == 0)
			return;
		int index = MatchInfo.sessionIDs.IndexOf(sessionID);
		if (index >= 0)
			TurnIndex = (index + 1) % MatchInfo.sessionIDs.Count;
	}

	public void ProcessReadyToShot()
	{
		IsReadyToShot = true;
	}

	public void ProcessPull(long id, bool is_pull)
	{
		m_dicPull[id] = is_pull;
	}

	public void SetFire(long id, NetworkCommon.ShootData data)
	{
		m_dicPull[id] = false;
		m_listFire.Add(new KeyValuePair<long, NetworkCommon.ShootData>(id, data));
	}

	public void SetPlayerOut()
	{
		IsPlayerOut = true;
	}

	public void SetGameEnd(NetworkCommon.Pack_MatchEnd packet)
	{
		GameEnd = packet;
		IsReadyToShot = false;
	}
}
