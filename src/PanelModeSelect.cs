using UnityEngine;
using System.Collections.Generic;
using TableHeader;

/// <summary>
/// Lobby panel to choose a game mode: a free battle on each PvP stage (button i is stage i + 1) with
/// its fee. It shows how many social friends are online, and each friend notice as it comes, one
/// message at a time.
/// </summary>
public class PanelModeSelect : UIPopupPanel
{
	[SerializeField] private UILabel labelOnlineCount;
	[SerializeField] private GameObject[] btnFreeBattles;
	[SerializeField] private UILabel[] labelFees;

	private void Awake()
	{
		for (int i = 0; i < btnFreeBattles.Length; i++)
			UIEventListener.Get(btnFreeBattles[i]).onClick = OnClickBtn;
	}

	public void UpdateOnlineCount()
	{
		labelOnlineCount.text = Singleton<FriendVsManager>.Instance.OnlineCount.ToString();
	}

	protected override void OnIn(bool isFirstCall)
	{
		base.OnIn(isFirstCall);
		UpdateOnlineCount();
		PanelPopupStageSelect.ShowStages(btnFreeBattles, labelFees);
	}

	// A stage the player cannot pay for is refused with a message.
	private void OnClickBtn(GameObject btn)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(btn);
		TableHeader_PvPStageInfo_New3 stage = PanelPopupStageSelect.GetPayableStage(System.Array.IndexOf(btnFreeBattles, btn));
		if (stage != null)
			Singleton<MatchNetworkFrame>.Instance.RequestStartFreeBattle(stage.ID);
	}

	private void Update()
	{
		List<FriendVsManager.NotiData> list = Singleton<FriendVsManager>.Instance.m_listNoti;
		PanelPopupMessage popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
		if (list.Count == 0 || popup.IsIn)
			return;

		FriendVsManager.NotiData noti = list[0];
		list.RemoveAt(0);
		string msg = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendNoti" + noti.type), Singleton<FriendVsManager>.Instance.GetFriendNick(noti.strFBUserID), noti.key_value);
		string title = I2.Loc.LocalizationManager.GetTermTranslation("Archeryking");
		MatchNetworkFrame match = Singleton<MatchNetworkFrame>.Instance;
		if (noti.type == FriendVsManager.NotiType.Fight)
			popup.SetData(CommonDefines.MessageType.OKCANCEL, title, msg, () => AcceptFight(noti), () => match.RequestCancelFriendBattleByRequestedUser(noti.i64UserID, noti.strFBUserID));
		else if (noti.type == FriendVsManager.NotiType.FinalReply)
			popup.SetData(CommonDefines.MessageType.OKCANCEL, title, msg, () => match.RequestFinalReplyFriendBattle(noti.i64UserID, noti.strFBUserID, noti.key_value), () => match.RequestCancelFriendBattleByRequester(noti.i64UserID, noti.strFBUserID));
		else
			popup.SetData(CommonDefines.MessageType.OK, title, msg);
		UIPopupPanelManager.PlayPopup(popup);
	}

	/// <summary>
	/// A fee over the player's chips offers a chip pack first; the reply goes once the match is playable.
	/// </summary>
	private void AcceptFight(FriendVsManager.NotiData noti)
	{
		TableHeader_PvPStageInfo_New3 stage = TableManager.GetData<TableHeader_PvPStageInfo_New3>(TableManager.TableType.PvPStageInfo_New3, noti.key_value);
		if (stage != null && TableManager.GetTotalFee(stage) > Singleton<UserManager>.Instance.LocalUser.playerData.Chip)
		{
			PanelPopupExchange popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupExchange>("PanelPopupExchange");
			if (popup.IsExistItemToBuy(noti, OnExchanged))
				UIPopupPanelManager.PlayPopup(popup);
			return;
		}
		OnExchanged(noti, true);
	}

	private void OnExchanged(FriendVsManager.NotiData noti, bool playable)
	{
		if (playable)
			Singleton<MatchNetworkFrame>.Instance.RequestReplyFriendBattle(noti.i64UserID, noti.strFBUserID, noti.key_value);
	}
}
