using System;
using UnityEngine;
using TableHeader;

/// <summary>
/// Picks the stage of a friend battle: one button a PvP stage (button i is stage i + 1) with its
/// fee. Choosing one sends the challenge and tells the caller which friend was challenged.
/// </summary>
public class PanelPopupStageSelect : UIPopupPanel
{
	[SerializeField] private UILabel labelTitle;
	[SerializeField] private GameObject[] btnStages;
	[SerializeField] private UILabel[] labelFees;
	[SerializeField] private GameObject btnClose;

	private string m_fbID;
	private Action<string> m_callback;

	private void Awake()
	{
		UIEventListener.Get(btnClose).onClick = OnClickBtn;
		for (int i = 0; i < btnStages.Length; i++)
			UIEventListener.Get(btnStages[i]).onClick = OnClickBtn;
	}

	public void SetData(string fb_id, string nick, Action<string> callback)
	{
		m_fbID = fb_id;
		m_callback = callback;
		labelTitle.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendChallengeTitle"), nick);
		ShowStages(btnStages, labelFees);
	}

	/// <summary>
	/// Button i shows PvP stage i + 1 with its fee; a button with no stage is hidden.
	/// </summary>
	public static void ShowStages(GameObject[] buttons, UILabel[] fees)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, i + 1);
			buttons[i].SetActive(stage != null);
			if (stage != null)
				fees[i].text = TableManager.GetTotalFee(stage).ToString("#,0");
		}
	}

	/// <summary>
	/// The stage of button index when the player can pay its fee; else a message says so, and null.
	/// </summary>
	public static TableHeader_PvPStageInfo_New3 GetPayableStage(int index)
	{
		TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, index + 1);
		if (Singleton<UserManager>.Instance.LocalUser.playerData.Chip >= TableManager.GetTotalFee(stage))
			return stage;
		PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
		popup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("NotEnough_Money"), null);
		UIPopupPanelManager.PlayPopup(popup);
		return null;
	}

	protected override void OnEventEscape()
	{
		OnClickBtn(btnClose);
	}

	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		int index = Array.IndexOf(btnStages, btn);
		if (index >= 0)
		{
			// The player must be able to pay the stage's fee.
			TableHeader_PvPStageInfo_New3 stage = GetPayableStage(index);
			if (stage == null)
				return;
			Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle(m_fbID, stage.ID);
			Utility.SafeInvoke(m_callback, m_fbID);
		}
		Out();
	}
}
