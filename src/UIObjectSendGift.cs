/*
 * Lists social friends who can be sent a coin gift or a coin request, lets the user tick them and
 * sends the ticked IDs through the network frame. Activate sets the titles and mode, then pages
 * through friend data. CheckPageData either requests a page that isn't loaded or adds the friends
 * that pass the cool-time check. IvkNextPage moves on when a page added nothing or when the
 * wrapped list scrolls to its end. m_listFriendsData is the model, shown by reusable row views
 * found under the wrap content. The rows' toggle callback keeps the select-all and send buttons in
 * step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIObjectSendGift : MonoBehaviour
{
	/// <summary>
	/// One row of model data; is_Checked is the tick state that the send button collects.
	/// </summary>
	public class FriendGiftData
	{
		public string fbid;

		public string nick;

		public bool is_Checked;

		public static UIObjectSendGift.FriendGiftData GetEmpty(string fb_id, string name, bool check)
		{
			return new UIObjectSendGift.FriendGiftData
			{
				fbid = fb_id,
				nick = name,
				is_Checked = check
			};
		}
	}

	[SerializeField]
	private UILabel labelTitle;

	[SerializeField]
	private UILabel labelSendBtn;

	[SerializeField]
	private UILabel labelUnableSendBtn;

	[SerializeField]
	private UILabel labelSelectAll;

	[SerializeField]
	private UILabel labelUnableSelectAll;

	[SerializeField]
	private CustomUIWrapContent wrapContentCoins;

	[SerializeField]
	private GameObject btnSend;

	[SerializeField]
	private GameObject btnSelectAll;

	[SerializeField]
	private GameObject btnClose;

	[SerializeField]
	private GameObject objSelectAllEnabled;

	[SerializeField]
	private GameObject goRootCoins;

	[SerializeField]
	private GameObject objLoading;

	[SerializeField]
	private UIScrollBar scrollBar;

	[SerializeField]
	private UILabel labelEmptyToSend;

	[SerializeField]
	private GameObject[] objHide;

	/// <summary>
	/// Decides which network request the send button makes and which select-all texts are used.
	/// </summary>
	private PanelPopupMailBox.SendType CurSendType;

	private List<UIObjectSendGift.FriendGiftData> m_listFriendsData = new List<UIObjectSendGift.FriendGiftData>();

	private List<UIObjectFriendGiftData> m_listViewData = new List<UIObjectFriendGiftData>();

	/// <summary>
	/// Max means no mode is set; Clear puts it back to Max.
	/// </summary>
	private CommonDefines.ESocialType m_socialType = CommonDefines.ESocialType.Max;

	/// <summary>
	/// The last page whose data was processed; 0 after Clear and 1 on activation.
	/// </summary>
	private short m_nPage;

	/// <summary>
	/// Friends added while paging start with this tick value, so select-all also covers rows loaded
	/// later.
	/// </summary>
	private bool m_bSelectAll;

	/// <summary>
	/// True while a page request is pending; it stops OnUpdateItem from asking for another page.
	/// </summary>
	private bool m_bRequestFriendNextPage;

	/// <summary>
	/// Makes OnAwaken run only once, so rows are collected and the callback registered once,
	/// whether Awake or Activate comes first.
	/// </summary>
	private bool m_isAwaken;

	private void Awake()
	{
		this.wrapContentCoins.onInitializeItem = new CustomUIWrapContent.OnInitializeItem(this.OnUpdateItem);
		UIEventListener.Get(this.btnSend).onClick = new UIEventListener.VoidDelegate(this.OnClickBtn);
		UIEventListener.Get(this.btnSelectAll).onClick = new UIEventListener.VoidDelegate(this.OnClickBtn);
		UIEventListener.Get(this.btnClose).onClick = new UIEventListener.VoidDelegate(this.OnClickBtn);
		this.OnAwaken();
	}

	private void OnDestroy()
	{
		// The toggle callback is registered on the row class, so it is reset when this object is
		// destroyed.
		UIObjectFriendGiftData.SetToggleCallback(null);
	}

	private void OnAwaken()
	{
		if (this.m_isAwaken)
		{
			return;
		}
		this.m_isAwaken = true;
		// Only direct children of the wrap content that have a UIObjectFriendGiftData component
		// become view rows.
		Transform transform = this.wrapContentCoins.transform;
		int i = 0;
		int childCount = transform.childCount;
		while (i < childCount)
		{
			UIObjectFriendGiftData row = transform.GetChild(i).GetComponent<UIObjectFriendGiftData>();
			if (row != null)
			{
				this.m_listViewData.Add(row);
			}
			i++;
		}
		UIObjectFriendGiftData.SetToggleCallback(new Action<bool>(this.OnToggleCallback));
	}

	public bool IsActivated()
	{
		return this.goRootCoins.activeSelf;
	}

	public CommonDefines.ESocialType GetSocialType()
	{
		return this.m_socialType;
	}

	public void Activate(PanelPopupMailBox.SendType type)
	{
		this.OnAwaken();
		this.CurSendType = type;
		// None closes the list: state is cleared, and the list root and the loading indicator are
		// hidden.
		if (type != PanelPopupMailBox.SendType.None)
		{
			if (type == PanelPopupMailBox.SendType.SendCoins)
			{
				this.m_socialType = CommonDefines.ESocialType.GiftChip;
				this.labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("Send_Free_Coins_Top");
				this.labelSendBtn.text = I2.Loc.LocalizationManager.GetTermTranslation("Send_Free_Coin_Btn_Send");
				this.labelEmptyToSend.text = I2.Loc.LocalizationManager.GetTermTranslation("Already_Sent_All_Gift");
			}
			else
			{
				this.m_socialType = CommonDefines.ESocialType.RequestChip;
				this.labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coins_Top");
				this.labelSendBtn.text = I2.Loc.LocalizationManager.GetTermTranslation("Send_Request_Coin_Btn_Send");
				this.labelEmptyToSend.text = I2.Loc.LocalizationManager.GetTermTranslation("Already_Sent_All_Request");
			}
			this.labelUnableSendBtn.text = this.labelSendBtn.text;
			// The list starts with select-all on, and CheckBtnState(true) keeps the empty-list
			// label hidden until page data has been checked.
			this.ChangeSelectAllState(true);
			this.CheckBtnState(true);
			// With no friends, the list root isn't shown and a message popup appears instead.
			if (Singleton<FriendVsManager>.Instance.FriendCount > 0)
			{
				this.goRootCoins.SetActive(true);
				this.m_nPage = 1;
				this.CheckPageData(this.m_nPage);
			}
			else
			{
				this.objLoading.SetActive(false);
				PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
				panel.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("PopUp_FriendListNoFriend"), null);
				UIPopupPanelManager.PlayPopup(panel);
			}
		}
		else
		{
			this.Clear();
			this.goRootCoins.SetActive(false);
			this.objLoading.SetActive(false);
		}
		// The objHide objects are shown exactly when the list root is hidden.
		for (int i = 0; i < this.objHide.Length; i++)
		{
			this.objHide[i].SetActive(!this.goRootCoins.activeSelf);
		}
	}

	public void RemoveData(string fb_id)
	{
		// Removes every entry with that ID and refreshes the view to the new count.
		this.m_listFriendsData.RemoveAll((UIObjectSendGift.FriendGiftData r) => r.fbid == fb_id);
		this.wrapContentCoins.RefreshContents(this.m_listFriendsData.Count);
		this.CheckBtnState(false);
	}

	public void CheckPageData(short page)
	{
		List<FriendVsManager.SocialFriendData> friendDataInPage = Singleton<FriendVsManager>.Instance.GetFriendDataInPage(page);
		// A null page isn't loaded yet, so it is requested and m_bRequestFriendNextPage blocks
		// further requests. The loading indicator shows only while nothing is listed.
		if (friendDataInPage == null)
		{
			if (page == 1)
			{
				this.wrapContentCoins.ResetContents(0);
			}
			if (this.m_listFriendsData.Count == 0)
			{
				this.objLoading.SetActive(true);
			}
			this.m_bRequestFriendNextPage = true;
			Singleton<GameObjectNetworkFrame>.Instance.RequestFriendsInfoInPage(page);
		}
		else
		{
			this.m_nPage = page;
			this.m_bRequestFriendNextPage = false;
			bool added = false;
			for (int i = 0; i < friendDataInPage.Count; i++)
			{
				string _fb_id = friendDataInPage[i].FriendInfo.strFBUserID;
				// Only friends passing the cool-time check for the current mode are listed. An
				// existing entry with the same ID is replaced, so a page processed twice adds no
				// duplicate rows.
				if (Singleton<GlobalData>.Instance.CheckSocialCoolTime(_fb_id, this.m_socialType))
				{
					this.m_listFriendsData.RemoveAll((UIObjectSendGift.FriendGiftData r) => r.fbid == _fb_id);
					UIObjectSendGift.FriendGiftData item = UIObjectSendGift.FriendGiftData.GetEmpty(_fb_id, Singleton<FriendVsManager>.Instance.GetFriendNick(_fb_id), this.m_bSelectAll);
					this.m_listFriendsData.Add(item);
					added = true;
				}
			}
			this.objLoading.SetActive(false);
			if (added)
			{
				// The first page resets the wrapped view; later pages refresh it to the new count.
				if (this.m_nPage <= 1)
				{
					this.CheckBtnState(false);
					this.wrapContentCoins.ResetContents(this.m_listFriendsData.Count);
				}
				else
				{
					this.wrapContentCoins.RefreshContents(this.m_listFriendsData.Count);
				}
			}
			else
			{
				if (this.m_nPage <= 1)
				{
					this.CheckBtnState(false);
					this.wrapContentCoins.ResetContents(this.m_listFriendsData.Count);
				}
				// When a page added nothing, the next page is tried through a zero-delay Invoke
				// instead of a direct call, so a run of empty pages doesn't nest calls.
				base.Invoke("IvkNextPage", 0f);
			}
		}
	}

	private void IvkNextPage()
	{
		// Paging stops at MaxPage; e.g. with a MaxPage of 3, processing page 3 requests nothing
		// further.
		if (this.m_nPage < (short)Singleton<FriendVsManager>.Instance.MaxPage)
		{
			this.CheckPageData((short)(this.m_nPage + 1));
		}
	}

	private void Clear()
	{
		this.m_nPage = 0;
		this.m_listFriendsData.Clear();
		this.m_bRequestFriendNextPage = false;
		this.m_socialType = CommonDefines.ESocialType.Max;
		// Cancels any queued next-page Invoke, so a closed list doesn't go on paging.
		base.CancelInvoke("IvkNextPage");
		int i = 0;
		int count = this.m_listViewData.Count;
		while (i < count)
		{
			this.m_listViewData[i].Clear();
			i++;
		}
	}

	private void OnClickBtn(GameObject obj)
	{
		MonoSingleton<SoundManager>.Instance.PlayBtnSE(obj);
		if (obj == this.btnSend)
		{
			List<string> list = new List<string>();
			int i = 0;
			int count = this.m_listFriendsData.Count;
			while (i < count)
			{
				if (this.m_listFriendsData[i].is_Checked)
				{
					list.Add(this.m_listFriendsData[i].fbid);
				}
				i++;
			}
			// With nothing ticked, a popup says so and no request is sent.
			if (list.Count == 0)
			{
				PanelPopupMessage panel = Singleton<PopupUI>.Instance.GetPanel<PanelPopupMessage>("PanelPopupMessage");
				panel.SetData(CommonDefines.MessageType.OK, I2.Loc.LocalizationManager.GetTermTranslation("Gift_No_Friend_Selected"), null);
				UIPopupPanelManager.PlayPopup(panel);
			}
			else
			{
				// Only SendCoins and RequestCoins issue a request; any other type sends nothing.
				switch (this.CurSendType)
				{
				case PanelPopupMailBox.SendType.SendCoins:
					Singleton<GameObjectNetworkFrame>.Instance.RequestGiftChipToSocialFriend(list);
					break;
				case PanelPopupMailBox.SendType.RequestCoins:
					Singleton<GameObjectNetworkFrame>.Instance.RequestRequestChipToSocialFriend(list);
					break;
				}
			}
		}
		else if (obj == this.btnSelectAll)
		{
			// Flips the select-all mode, then ticks or unticks every model entry to match it.
			this.ChangeSelectAllState(!this.m_bSelectAll);
			this.SetCheckAll(this.m_bSelectAll);
		}
		else if (obj == this.btnClose)
		{
			this.Activate(PanelPopupMailBox.SendType.None);
		}
	}

	private void OnToggleCallback(bool enable)
	{
		// Unticking any row turns select-all off. Ticking turns it on only when no entry is left
		// unticked.
		if (!enable)
		{
			this.ChangeSelectAllState(false);
		}
		else
		{
			bool anyUnchecked = this.m_listFriendsData.Exists((UIObjectSendGift.FriendGiftData r) => !r.is_Checked);
			if (!anyUnchecked)
			{
				this.ChangeSelectAllState(true);
			}
		}
		this.CheckBtnState(false);
	}

	private void ChangeSelectAllState(bool is_all)
	{
		this.objSelectAllEnabled.SetActive(is_all);
		this.m_bSelectAll = is_all;
		if (this.CurSendType == PanelPopupMailBox.SendType.SendCoins)
		{
			if (!this.m_bSelectAll)
			{
				this.labelSelectAll.text = I2.Loc.LocalizationManager.GetTermTranslation("Send_Free_Coin_Select_All");
			}
			else
			{
				this.labelSelectAll.text = I2.Loc.LocalizationManager.GetTermTranslation("Send_Free_Coin_Deselect_All");
			}
		}
		else if (!this.m_bSelectAll)
		{
			this.labelSelectAll.text = I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coin_Select_All");
		}
		else
		{
			this.labelSelectAll.text = I2.Loc.LocalizationManager.GetTermTranslation("Request_Free_Coin_Deselect_All");
		}
		this.labelUnableSelectAll.text = this.labelSelectAll.text;
	}

	private void SetCheckAll(bool bCheck)
	{
		int i = 0;
		int count = this.m_listFriendsData.Count;
		while (i < count)
		{
			this.m_listFriendsData[i].is_Checked = bCheck;
			i++;
		}
		int j = 0;
		int viewCount = this.m_listViewData.Count;
		while (j < viewCount)
		{
			// Each view row refreshes its shown tick state after the model has changed.
			this.m_listViewData[j].UpdateCheckState();
			j++;
		}
		this.CheckBtnState(false);
	}

	private void CheckBtnState(bool is_init)
	{
		// Send is shown only when some entry is ticked, and select-all only when the list isn't
		// empty.
		bool anyChecked = this.m_listFriendsData.Exists((UIObjectSendGift.FriendGiftData r) => r.is_Checked == true);
		this.btnSend.SetActive(anyChecked);
		bool isEmpty = this.m_listFriendsData.Count == 0;
		this.btnSelectAll.SetActive(!isEmpty);
		// During setup the empty-list message stays hidden, since the list hasn't been filled yet.
		if (is_init)
		{
			this.labelEmptyToSend.gameObject.SetActive(false);
		}
		else
		{
			this.labelEmptyToSend.gameObject.SetActive(isEmpty);
		}
	}

	private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
	{
		int count = this.m_listFriendsData.Count;
		if (count == 0)
		{
			return;
		}
		int index = 0;
		// A negative realIndex is mapped into the range 0 to count-1. E.g. with count 5 and
		// realIndex -2: 2 % 5 = 2, then (5-2) % 5 = 3.
		if (realIndex < 0)
		{
			index = -realIndex % count;
			index = (count - index) % count;
		}
		else
		{
			index = realIndex % count;
		}
		UIObjectFriendGiftData row = go.GetComponent<UIObjectFriendGiftData>();
		row.SetData(this.m_listFriendsData[index]);
		// Reaching the last entry fetches the next page unless a request is pending. Any queued
		// IvkNextPage is cancelled first, so the same page isn't fetched twice.
		if (realIndex >= count - 1 && !this.m_bRequestFriendNextPage)
		{
			base.CancelInvoke("IvkNextPage");
			this.IvkNextPage();
		}
	}
}
