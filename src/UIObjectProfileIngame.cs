/*
 * Shows a player's in-game profile with one look for the local player and another for the rest. It
 * plays an active animation when the turn reaches that player and an inactive one when it leaves,
 * and opens the profile popup on click.
 */
using UnityEngine;
using TableHeader;

public class UIObjectProfileIngame : UIObjectProfileBase
{
	/// <summary>
	/// In the sprite arrays, index 0 is for the local player and index 1 for others. In ANI_NAME,
	/// index 0 is the active clip and index 1 the inactive one.
	/// </summary>
	static readonly string[] ANI_NAME = new string[] { "PvPProfileActive", "PvPProfileInactive" };
	static readonly string[] PROFILE_BG_NAME = new string[] { "InPvpPlayerBg1", "InPvpPlayerBg2" };
	static readonly string[] PROFILE_EFF_NAME = new string[] { "SquareEffBlue", "SquareEffRed" };

	[SerializeField] private Animation aniCtrl = null;
	[SerializeField] private UISprite sprBG = null;
	[SerializeField] private UISprite sprEff = null;
	[SerializeField] private GameObject btnProfile = null;

	bool m_isTurnActivated;
	Player m_targetplayer = null;

	protected override void OnAwake()
	{
		base.OnAwake();

		if(btnProfile != null) UIEventListener.Get(btnProfile).onClick = OnClickBtn;
	}

	public override void Clear()
	{
		base.Clear();

		if (aniCtrl != null)
		{
			AniUtility.Reset(aniCtrl, ANI_NAME[0]);
		}

		// Resetting the turn flag means the next SetTurn for another player plays no inactive
		// clip.
		m_isTurnActivated = false;
		m_targetplayer = null;
	}

	public override void SetData(UserData data)
	{
		base.SetData(data);

		m_targetplayer = data.playerData;

		bool me = Singleton<UserManager>.Instance.IsLocalPlayer(m_targetplayer);
		int color_idx = me ? 0 : 1;
		sprBG.spriteName = PROFILE_BG_NAME[color_idx];
		sprEff.spriteName = PROFILE_EFF_NAME[color_idx];
	}

	public virtual void SetTurn(Player next_player)
	{
		if (aniCtrl == null)
		{
			return;
		}

		// Compares by reference with the Player stored by SetData. The inactive clip plays only if
		// this profile held the turn before, so a change between two other players leaves it
		// untouched.
		bool turn = next_player == m_targetplayer;
		if (turn)
		{
			AniUtility.ResetPlay(aniCtrl, ANI_NAME[0]);
		}
		else if (m_isTurnActivated)
		{
			AniUtility.ResetPlay(aniCtrl, ANI_NAME[1]);
		}

		m_isTurnActivated = turn;
	}

	void OnClickBtn(GameObject obj)
	{
		if(obj == btnProfile)
		{
			PanelPopupProfile panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupProfile>("PanelPopupProfile");
			panel.Show(Singleton<UserManager>.Instance.IsLocalPlayer(m_targetplayer));
		}
	}
}
