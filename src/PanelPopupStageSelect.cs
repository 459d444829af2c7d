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
		for (int i = 0; i < btnStages.Length; i++)
		{
			TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, i + 1);
			btnStages[i].SetActive(stage != null);
			if (stage != null)
				labelFees[i].text = TableManager.GetTotalFee(stage).ToString("#,0");
		}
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
			TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, index + 1);
			// The player must be able to pay the stage's fee.
			if (Singleton<UserManager>.Instance.LocalUser.playerData.Chip < TableManager.GetTotalFee(stage))
			{
				PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
				popup.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("NotEnough_Money"), null);
				UIPopupPanelManager.PlayPopup(popup);
				return;
			}
			Singleton<MatchNetworkFrame>.Instance.RequestFriendBattle(m_fbID, stage.ID);
			Utility.SafeInvoke(m_callback, m_fbID);
		}
		Out();
	}
}
