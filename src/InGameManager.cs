using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using NetworkCommon;
using TableHeader;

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

	// Each hit and penalty waits here, in arrival order, until the HUD plays it.
	public readonly List<ScoreUpdateData> m_listScoreUpdate = new List<ScoreUpdateData>();
	// Relayed from the other players: who is drawing the bow.
	public readonly Dictionary<long, bool> m_dicPull = new Dictionary<long, bool>();
	// Where each player's last arrow met the target's face.
	readonly Dictionary<long, Vector3> m_dicShotPos = new Dictionary<long, Vector3>();

	// A shoot-off after the last set, and a wind-stop item in force this turn; the HUD sets both.
	bool m_isExtendedMode;
	bool m_isWindBreak;
	// The local player's aim and the drags that steer it while it is the local player's shot.
	AimController m_aim;
	InputManager m_input;
	bool m_isAiming;
	bool m_isPlaying;

	const int ARROW_POOL_COUNT = 4;
	const float ARROW_SPEED = 70f;
	// How far the wind carries an arrow sideways, in metres for each m/s over each second of flight.
	const float WIND_DRIFT = 0.1f;
	// The result stays on screen this long before the lobby.
	const float LOBBY_DELAY = 3f;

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

	// The drags of this match go with it.
	protected override void OnDestroyed()
	{
		DragProcessor.ClearAll();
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
			m_aim.AimCancel();
			m_aim.OnReady();
			m_input.SetEvent(pos => OnTouch(), null, pos => OnRelease());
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
		if (!m_isPlaying)
			Play();
	}

	/// <summary>
	/// The match starts: the HUD of its stage, the arrows, each player's shooter and the aim's input.
	/// </summary>
	void Play()
	{
		m_isPlaying = true;
		// No intro camera flies over this field: the HUD's buttons show from the first shot.
		Singleton<GlobalData>.Instance.show_intro_camera = false;
		TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, MatchInfo.pvpTableID);
		IngameData data = new IngameData { rule_type = stage.PlayRule, max_round = stage.MaxRound, fire_per_turn = stage.FirePerTurn };
		InGameUI.Instance.Load(data, Singleton<TableManager>.Instance.GetConfigValue<float>("PvPRoundTime"), false);
		InGameUI.Instance.Play();
		ArrowManager.Instance.InitPool(ARROW_POOL_COUNT);
		Shooter[] shooters = ShooterManager.Instance.GetComponentsInChildren<Shooter>(true);
		for (int i = 0; i < shooters.Length && i < MatchInfo.sessionIDs.Count; i++)
			shooters[i].SessionID = MatchInfo.sessionIDs[i];
		SetAim(FindObjectOfType<AimController>(), FindObjectOfType<InputManager>());
	}

	void OnTouch()
	{
		m_aim.BeginTouch();
		MonoSingleton<SessionManager>.Instance.SendRelayMessage(CommonDefines.RelayProtocol.OnPull, Singleton<UserManager>.Instance.LocalUser.playerData.SessionID, true);
	}

	/// <summary>
	/// Letting go shoots: where the aim meets the target, carried by the wind unless a wind stop is
	/// in force, goes to the match in rates of the target's radius from its centre, and an arrow
	/// leaves the player's shooter along the aim.
	/// </summary>
	void OnRelease()
	{
		m_aim.EndTouch();
		Player player = Singleton<UserManager>.Instance.LocalUser.playerData;
		Shooter shooter = ShooterManager.Instance.GetShooter(player);
		TargetObject target = GetTarget();
		Vector3 dir = m_aim.m_aimTrans.rotation * Vector3.forward;
		float distance = target.transform.position.z - shooter.FireStartPos.z;
		Vector3 hit = shooter.FireStartPos + dir * (distance / dir.z);
		if (!m_isWindBreak)
			hit += FieldManager.Instance.Wind * (distance / ARROW_SPEED * WIND_DRIFT);
		m_dicShotPos[player.SessionID] = hit;
		Vector3 rate = (hit - target.transform.position) / target.Radius;
		ShootData shot = new ShootData { x = rate.x, y = rate.y, z = hit.z };
		MonoSingleton<SessionManager>.Instance.SendRelayMessage(CommonDefines.RelayProtocol.OnFire, player.SessionID, shot);
		Launch(shooter, dir);
	}

	// An arrow of the shooter's equipped kind flies from it; it goes back to the pool at the hit.
	void Launch(Shooter shooter, Vector3 dir)
	{
		Player player = Singleton<UserManager>.Instance.GetPlayerData(shooter.SessionID);
		int arrowID = player.EquipIdList.Find(id => Singleton<TableManager>.Instance.GetItemShapeData<TableHeader_ArrowResource>(id) != null);
		ArrowObject arrow = ArrowManager.Instance.GetArrow(arrowID, false);
		if (arrow == null)
			return;
		arrow.transform.position = shooter.FireStartPos;
		arrow.RigidBody.velocity = dir * ARROW_SPEED;
	}

	public void SetMatchRandomInfo(NetworkCommon.Pack_MatchRandomStageField packet)
	{
		RandomStageField = packet;
	}

	public void SetBingoBlockInfo(NetworkCommon.Pack_NotifyBingoBlockInfo packet)
	{
		BingoBlockInfo = packet;
	}

	TargetObject GetTarget()
	{
		return FieldManager.Instance.GetComponentInChildren<TargetObject>();
	}

	// A hit scores where its arrow met the target (the centre when its shot was not seen).
	public void SetFireEvent(NetworkCommon.Pack_HitSync packet)
	{
		int score = 0;
		foreach (NetworkCommon.HitInfo info in packet.hitList)
			score += info.point;
		Vector3 pos;
		if (!m_dicShotPos.TryGetValue(packet.sessionID, out pos))
			pos = GetTarget().transform.position;
		m_listScoreUpdate.Add(ScoreUpdateData.GetData(packet.sessionID, score, CommonDefines.ScoreUpdateArgument.None, score > 0, pos, GetTarget(), m_isExtendedMode));
		m_dicShotPos.Remove(packet.sessionID);
		ArrowManager.Instance.ClearArrows();
		// A shot ends the turn; the next one waits for the round sync.
		PassTurn(packet.sessionID);
	}

	public void SetPenaltyEvent(NetworkCommon.Pack_TimeOutPenalty packet)
	{
		m_listScoreUpdate.Add(ScoreUpdateData.GetData(packet.sessionID, 0, CommonDefines.ScoreUpdateArgument.TimeOut, false, GetTarget().transform.position, GetTarget(), m_isExtendedMode));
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
		// The other player's arrow flies to where its shot meets the target.
		Shooter shooter = ShooterManager.Instance.GetShooter(Singleton<UserManager>.Instance.GetPlayerData(id));
		TargetObject target = GetTarget();
		Vector3 hit = target.transform.position + new Vector3(data.x, data.y, 0f) * target.Radius;
		m_dicShotPos[id] = hit;
		Launch(shooter, (hit - shooter.FireStartPos).normalized);
	}

	public void SetPlayerOut()
	{
		IsPlayerOut = true;
	}

	public void SetGameEnd(NetworkCommon.Pack_MatchEnd packet)
	{
		GameEnd = packet;
		IsReadyToShot = false;
		Invoke("BackToLobby", LOBBY_DELAY);
	}

	void BackToLobby()
	{
		InGameUI.Instance.Clear();
		SceneManager.LoadScene(CommonDefines.Scenes.Main.ToString());
	}
}
