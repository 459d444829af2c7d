/*
 * Runs the in-game bar for two consumable item slots during a networked match: each slot has a
 * button, a stock badge, a reserve marker and a buy popup. SetData resolves each slot's item from
 * comma-separated store row ids, and SetItemButton reads the local user's inventory to set stock
 * counts and decide which buttons show. Clicking a slot with no stock toggles its buy popup.
 * Clicking a slot with stock sends a use or cancel request and locks further slot clicks until
 * SetUseBtn or SetReserveBtn reports back. SetItemEffect then consumes any reserved item for the
 * current player.
 */
using UnityEngine;

public class UIObjectIngameItem : UIObjectIngame
{
	[SerializeField]
	private GameObject	btnItem1;
	
	[SerializeField]
	private GameObject	btnItem2;
	
	[SerializeField]
	private GameObject	objItem1Tutorial;
	
	[SerializeField]
	private GameObject	objItem2Tutorial;

	[SerializeField]
	private GameObject	btnPopup1Buy;

	[SerializeField]
	private GameObject	btnPopup2Buy;

	[SerializeField]
	private GameObject	btnPopup1Buy5;

	[SerializeField]
	private GameObject	btnPopup2Buy5;

	[SerializeField]
	private GameObject	objItem1Badge;
	
	[SerializeField]
	private UILabel	labelItem1Amount;
	
	[SerializeField]
	private GameObject	objUseItem1;

	[SerializeField]
	private GameObject	objPopupItem1;
	
	[SerializeField]
	private UILabel	labelPopup1Name;
	
	[SerializeField]
	private UILabel	labelPopup1Info;
	
	[SerializeField]
	private UILabel	labelPopup1Amount;
	
	[SerializeField]
	private UILabel	labelPopup1Cash;
	
	[SerializeField]
	private UILabel	labelPopup1Amount5;
	
	[SerializeField]
	private UILabel	labelPopup1Cash5;
	
	[SerializeField]
	private GameObject	objItem2Badge;
	
	[SerializeField]
	private UILabel	labelItem2Amount;
	
	[SerializeField]
	private GameObject	objUseItem2;

	[SerializeField]
	private GameObject	objPopupItem2;
	
	[SerializeField]
	private UILabel	labelPopup2Name;
	
	[SerializeField]
	private UILabel	labelPopup2Info;
	
	[SerializeField]
	private UILabel	labelPopup2Amount;
	
	[SerializeField]
	private UILabel	labelPopup2Cash;
	
	[SerializeField]
	private UILabel	labelPopup2Amount5;
	
	[SerializeField]
	private UILabel	labelPopup2Cash5;
	
	[SerializeField]
	private GameObject	objItemUseEffect;
	
	[SerializeField]
	private UILabel	labelItemUseEffect;

    /// <summary>
    /// Item table record for slot 1, or null when the field gives no id for that slot; most slot-1
    /// logic is skipped while it is null.
    /// </summary>
    private TableHeader.TableHeader_ItemBase	m_item1;
    private TableHeader.TableHeader_ItemBase	m_item2;

	/// <summary>
	/// Whether slot 1's button should be visible; SetPull and SetItemButton restore the button from
	/// this flag rather than from its current active state.
	/// </summary>
	private bool							m_activeBtn1;
	private bool							m_activeBtn2;
	/// <summary>
	/// Lock shared by both slots: cleared when a use or cancel request is sent, set again by
	/// SetUseBtn, SetReserveBtn or Clear.
	/// </summary>
	private bool							m_enableBtn;

	/// <summary>
	/// Stock taken from the inventory item's DurablePoint; zero means a click opens the buy popup
	/// instead of using the item.
	/// </summary>
	private int								m_item1Count;
	private int								m_item2Count;

	/// <summary>
	/// Open state of each buy popup, kept so a second click on the same slot closes it.
	/// </summary>
	private bool							m_usePopup1;
	private bool							m_usePopup2;

	void Awake()
	{
		SetListener();

		// All buttons share one handler, which tells them apart by comparing the clicked object.
		UIEventListener.Get(btnItem1).onClick = OnClickBtn;
		UIEventListener.Get(btnItem2).onClick = OnClickBtn;

		UIEventListener.Get(btnPopup1Buy).onClick = OnClickBtn;
		UIEventListener.Get(btnPopup2Buy).onClick = OnClickBtn;

		// The five-pack buttons are optional, but only the first is checked, so both are expected
		// to be assigned together.
		if(btnPopup1Buy5 != null)
		{
			UIEventListener.Get(btnPopup1Buy5).onClick = OnClickBtn;
			UIEventListener.Get(btnPopup2Buy5).onClick = OnClickBtn;
		}
	}

	public override void SetData()
	{
		// Clear runs first so counts, flags and badges from an earlier match are reset before the
		// base data and item lookups.
		Clear();

		base.SetData();

        m_item1 = m_item2 = null;

		// Index 0 feeds slot 1 and index 1 feeds slot 2, so the string must contain a comma. Each
		// entry is a store row id, such as "5,7", and ItemTableID on that row gives the item
		// record.
		string[] itemIds = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIds().Split(',');

		if (!CommonDefines.IsEmptyString(itemIds[0]))
		{
            TableHeader.TableHeader_Store_New4 store_new4_data = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_Store_New4>(int.Parse(itemIds[0]));
            TableHeader.TableHeader_ItemBase item_base = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(store_new4_data.ItemTableID);

			labelPopup1Name.text = I2.Loc.LocalizationManager.GetTermTranslation(item_base.ItemDisplayName);
			labelPopup1Info.text = I2.Loc.LocalizationManager.GetTermTranslation(item_base.ItemDisplayDesc);
			// "X{0:#,0}" adds group separators and drops decimals, so an amount of 1500 shows as
			// "X1,500"; the cash format keeps up to two decimals, so 1200.5 shows as "1,200.5" and
			// 3 shows as "3".
			labelPopup1Amount.text = string.Format("X{0:#,0}", store_new4_data.Amount);
			labelPopup1Cash.text = string.Format("{0:#,0.##}", store_new4_data.Cash);
            m_item1 = item_base;
		}

		if (!CommonDefines.IsEmptyString(itemIds[1]))
		{
            TableHeader.TableHeader_Store_New4 store_new4_data = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_Store_New4>(int.Parse(itemIds[1]));
            TableHeader.TableHeader_ItemBase item_base = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(store_new4_data.ItemTableID);

			labelPopup2Name.text = I2.Loc.LocalizationManager.GetTermTranslation(item_base.ItemDisplayName);
			labelPopup2Info.text = I2.Loc.LocalizationManager.GetTermTranslation(item_base.ItemDisplayDesc);
			labelPopup2Amount.text = string.Format("X{0:#,0}", store_new4_data.Amount);
			labelPopup2Cash.text = string.Format("{0:#,0.##}", store_new4_data.Cash);
            m_item2 = item_base;
		}

		// Five-pack data is read only when its labels exist. A non-empty sub entry replaces
		// m_item1 or m_item2 with its own row's item, so the slot follows whichever of the two
		// lists was read last.
		if(labelPopup1Amount5 != null)
		{
			string[] itemIds5 = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIdsSub().Split(',');

			if (!CommonDefines.IsEmptyString(itemIds5[0]))
			{
                TableHeader.TableHeader_Store_New4 store_new4_data = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_Store_New4>(int.Parse(itemIds5[0]));
                TableHeader.TableHeader_ItemBase item_base = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(store_new4_data.ItemTableID);

				labelPopup1Amount5.text = string.Format("X{0:#,0}", store_new4_data.Amount);
				labelPopup1Cash5.text = string.Format("{0:#,0.##}", store_new4_data.Cash);
                m_item1 = item_base;
			}

			if (!CommonDefines.IsEmptyString(itemIds5[1]))
			{
                TableHeader.TableHeader_Store_New4 store_new4_data = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_Store_New4>(int.Parse(itemIds5[1]));
                TableHeader.TableHeader_ItemBase item_base = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(store_new4_data.ItemTableID);

				labelPopup2Amount5.text = string.Format("X{0:#,0}", store_new4_data.Amount);
				labelPopup2Cash5.text = string.Format("{0:#,0.##}", store_new4_data.Cash);
                m_item2 = item_base;
            }
		}
    }

	/// <summary>
	/// Hides buttons, reserve markers, popups and the use effect, and resets popup state, but
	/// leaves counts, badges and button flags alone.
	/// </summary>
	void ClearUIs()
    {
        m_usePopup1 = false;
        m_usePopup2 = false;
		btnItem1.SetActive(false);
		btnItem2.SetActive(false);
		objUseItem1.SetActive(false);
		objUseItem2.SetActive(false);
		objPopupItem1.SetActive(false);
		objPopupItem2.SetActive(false);

		if(objItemUseEffect != null)
			objItemUseEffect.SetActive(false);
	}
	/// <summary>
	/// Full reset: counts back to zero, badges hidden, both button flags cleared and the click lock
	/// released, then ClearUIs for the rest.
	/// </summary>
	public override void Clear()
    {
		base.Clear();

		m_activeBtn1 = false;
		m_activeBtn2 = false;
		m_enableBtn = true;

		m_item1Count = 0;
		m_item2Count = 0;

		btnItem1.SetActive(false);
		btnItem2.SetActive(false);

		objItem1Badge.SetActive(false);
		objItem2Badge.SetActive(false);

		if(objItemUseEffect != null)
			objItemUseEffect.SetActive(false);

		ClearUIs();
    }
	/// <summary>
	/// An open popup is closed by replaying a click on its slot button, which toggles it shut only
	/// while m_enableBtn is true; that click also runs the slot's tutorial steps.
	/// </summary>
	public override void SetBackState(bool is_game_playing)
	{
		if(objPopupItem1.activeInHierarchy)
			OnClickBtn(btnItem1);
		else if(objPopupItem2.activeInHierarchy)
			OnClickBtn(btnItem2);

		base.SetBackState(is_game_playing);
	}
	protected override void OnClickBtn(GameObject obj)
	{
		// The base handler runs for every click before the slot and buy branches are checked.
		base.OnClickBtn(obj);

		if(obj == btnItem1 && m_enableBtn)
		{
			// A pending tutorial sends one event, and an unset local tutorial flag sends the
			// other. In either case the hint is hidden and the tutorial is marked complete on the
			// first click.
			if(Singleton<TutorialManager>.Instance.IsNeedPlayTutorial(TutorialManager.Type.IngameConsumableItem1))
			{
				Singleton<NorvoDorManager>.Instance.EventTutorial("consumable", 20, 0);
			}
			else if(Singleton<LocalData>.Instance.LoadBool(LocalData.DataType.tutorial_ingame_Item1) == false)
			{
				Singleton<NorvoDorManager>.Instance.EventTutorial("consumable", 21, 0);
			}
			objItem1Tutorial.SetActive(false);
			Singleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.Type.IngameConsumableItem1);

			// With no stock, the click only toggles this slot's popup and forces the other slot's
			// popup shut, so at most one is open.
			if(m_item1Count <= 0)
			{
				m_usePopup1 = !m_usePopup1;
				m_usePopup2 = false;

				objPopupItem1.SetActive(m_usePopup1);
				objPopupItem2.SetActive(false);
			}
			else
			{
				// The lock is set before the request, so further slot clicks are ignored until the
				// server reply reaches SetUseBtn or SetReserveBtn.
				m_enableBtn = false;

				m_usePopup1 = false;
				m_usePopup2 = false;

				objPopupItem1.SetActive(false);
				objPopupItem2.SetActive(false);

				if (m_item1 != null)
				{
					// A slot already in Reserve state sends a cancel, so a second click on a
					// reserved slot withdraws it instead of using the item again.
					if (Singleton<UserManager>.Instance.LocalUser.playerData.GetConsumeItemState(m_item1.ID) == TableHeader.Enum_ConsumeItemState.Reserve)
					{
						Singleton<MatchNetworkFrame>.Instance.RequestUseItemCancel(m_item1.ID);
					}
					else
					{
						Singleton<MatchNetworkFrame>.Instance.RequestUseItem(m_item1.ID);

						if(objItemUseEffect != null)
						{
							// Turning the effect off before setting its text and turning it back
							// on re-enables it from scratch, even when it is already showing.
							objItemUseEffect.SetActive(false);
							// 힘 돌개바람
							labelItemUseEffect.text = I2.Loc.LocalizationManager.GetTermTranslation("ItemWindBreak");
							objItemUseEffect.SetActive(true);
						}
					}
				}
			}
		}
		else if(obj == btnItem2 && m_enableBtn)
		{
			if(Singleton<TutorialManager>.Instance.IsNeedPlayTutorial(TutorialManager.Type.IngameConsumableItem2))
			{
				Singleton<NorvoDorManager>.Instance.EventTutorial("consumable", 20, 0);
			}
			else if(Singleton<LocalData>.Instance.LoadBool(LocalData.DataType.tutorial_ingame_Item2) == false)
			{
				Singleton<NorvoDorManager>.Instance.EventTutorial("consumable", 21, 0);
			}
			objItem2Tutorial.SetActive(false);
			Singleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.Type.IngameConsumableItem2);

			// Same flow as slot 1, with the item 2 tutorial type, count, popup and effect text.
			if(m_item2Count <= 0)
			{
				m_usePopup1 = false;
				m_usePopup2 = !m_usePopup2;

				objPopupItem1.SetActive(false);
				objPopupItem2.SetActive(m_usePopup2);
			}
			else
			{
				m_enableBtn = false;

				m_usePopup1 = false;
				m_usePopup2 = false;

				objPopupItem1.SetActive(false);
				objPopupItem2.SetActive(false);

				if (m_item2 != null)
				{
					if (Singleton<UserManager>.Instance.LocalUser.playerData.GetConsumeItemState(m_item2.ID) == TableHeader.Enum_ConsumeItemState.Reserve)
					{
						Singleton<MatchNetworkFrame>.Instance.RequestUseItemCancel(m_item2.ID);
					}
					else
					{
						Singleton<MatchNetworkFrame>.Instance.RequestUseItem(m_item2.ID);

						if(objItemUseEffect != null)
						{
							objItemUseEffect.SetActive(false);
							// 줌 확대
							labelItemUseEffect.text = I2.Loc.LocalizationManager.GetTermTranslation("ItemZoom");
							objItemUseEffect.SetActive(true);
						}
					}
				}
			}
		}
		else if(obj == btnPopup1Buy)
		{
			// The ids are read again from the field instead of cached, and the slot-1 entry is the
			// store row sent in the purchase request.
			string[] itemIds = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIds().Split(',');
			if(IsItemEnabled(int.Parse(itemIds[0])) == true)
			{
				Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(int.Parse(itemIds[0]), string.Empty, 0);
			}
		}
		else if(obj == btnPopup2Buy)
		{
			string[] itemIds = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIds().Split(',');
			if(IsItemEnabled(int.Parse(itemIds[1])) == true)
			{
				Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(int.Parse(itemIds[1]), string.Empty, 0);
			}
		}
		else if(btnPopup1Buy5 != null)
		{
			if(obj == btnPopup1Buy5)
			{
				string[] itemIds5 = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIdsSub().Split(',');
				if(IsItemEnabled(int.Parse(itemIds5[0])) == true)
				{
					Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(int.Parse(itemIds5[0]), string.Empty, 0);
				}
			}
			else if(obj == btnPopup2Buy5)
			{
				string[] itemIds5 = VolatileMonoSingleton<FieldManager>.Instance_noneCreate.GetConsumableItemIdsSub().Split(',');
				if(IsItemEnabled(int.Parse(itemIds5[1])) == true)
				{
					Singleton<GameObjectNetworkFrame>.Instance.RequestPurchaseItem(int.Parse(itemIds5[1]), string.Empty, 0);
				}
			}
		}
	}
	/// <summary>
	/// Returns false without any UI when the user manager refuses the purchase; otherwise it
	/// compares cash with the store row's price.
	/// </summary>
	bool IsItemEnabled(int itemId)
	{
		if(Singleton<UserManager>.Instance.IsPurchasable(itemId) == false)
		{
			return false;
		}

        TableHeader.TableHeader_Store_New4 store_data = TableManager.GetData<TableHeader.TableHeader_Store_New4>(TableManager.TableType.Store_New4, itemId);
		// A shortfall opens the in-game cash shop popup and blocks the purchase; for example, cash
		// 80 against a price of 100 returns false.
		if(Singleton<UserManager>.Instance.LocalUser.playerData.Cash < store_data.Cash)
		{
			// 캐쉬부족
			PanelPopupShopCashIngame popup = Singleton<PopupUI>.Instance.GetPanel<PanelPopupShopCashIngame>("PanelShopCashIngame");
            UIPopupPanelManager.PlayPopup(popup);
            return false;
		}

		return true;
	}
	/// <summary>
	/// Both flags become true, but ClearUIs at the end hides the buttons again, so they stay hidden
	/// until SetItemButton or SetPull shows them.
	/// </summary>
	public override void UpdateData(Player next_player)
	{
		m_activeBtn1 = true;
		m_activeBtn2 = true;
		
		// for initialize.
		btnItem1.SetActive(m_activeBtn1);
		btnItem2.SetActive(m_activeBtn2);
		
		base.UpdateData(next_player);

		ClearUIs();
	}
	public override void SetItemButton()
	{
		base.SetItemButton();

		// Outside network play both slots are hidden and the method returns early, leaving counts,
		// badges and flags as they were.
		if(Singleton<GlobalData>.Instance.IsNetPlay() == false)
		{
			// netplay only.
			btnItem1.SetActive(false);
			btnItem2.SetActive(false);
			
			if(objItemUseEffect != null)
				objItemUseEffect.SetActive(false);
			
			return;
		}
		
		// setter.
		if(m_item1 != null)
		{
			// The stock comes from the local user's inventory entry whose TableID matches the slot
			// item. A missing entry or one with zero DurablePoint gives count 0 and a hidden
			// badge; the amount label keeps its old text.
			GameItem item = Singleton<UserManager>.Instance.LocalUser.Items.Find(r => r.TableID == m_item1.ID);
			if(item == null || item.DurablePoint <= 0)
			{
				m_item1Count = 0;
				objItem1Badge.SetActive(false);
			}
			else
			{
				objItem1Badge.SetActive(true);
				
				m_item1Count = item.DurablePoint;
				labelItem1Amount.text = m_item1Count.ToString();
			}
		}
		else
		{
			// A slot with no configured item is marked inactive, so later SetPull calls keep it
			// hidden.
			m_activeBtn1 = false;
		}
		
		if(m_item2 != null)
		{
			GameItem item = Singleton<UserManager>.Instance.LocalUser.Items.Find(r => r.TableID == m_item2.ID);
			if(item == null || item.DurablePoint <= 0)
			{
				m_item2Count = 0;
				objItem2Badge.SetActive(false);
			}
			else
			{
				objItem2Badge.SetActive(true);
				
				m_item2Count = item.DurablePoint;
				labelItem2Amount.text = m_item2Count.ToString();
			}
		}
		else
		{
			m_activeBtn2 = false;
		}
		
		// Buttons follow the flags, any open popups are closed, and tutorial hints are shown only
		// for tutorials that still need to be played.
		btnItem1.SetActive(m_activeBtn1);
		btnItem2.SetActive(m_activeBtn2);
		
		m_usePopup1 = false;
		m_usePopup2 = false;
		
		objPopupItem1.SetActive(false);
		objPopupItem2.SetActive(false);

		objItem1Tutorial.SetActive(false);
		objItem2Tutorial.SetActive(false);
		if(Singleton<TutorialManager>.Instance.IsNeedPlayTutorial(TutorialManager.Type.IngameConsumableItem1))
		{
			objItem1Tutorial.SetActive(true);
		}
		if(Singleton<TutorialManager>.Instance.IsNeedPlayTutorial(TutorialManager.Type.IngameConsumableItem2))
		{
			objItem2Tutorial.SetActive(true);
		}
	}

	public override void SetItemEffect()
	{
		base.SetItemEffect();
		
		// m_player comes from the base class; without it there is no session to read reserve
		// states from.
		if(m_player == null)
			return;
		
		if(Singleton<GlobalData>.Instance.IsNetPlay() == false)
		{
			// netplay only.
			btnItem1.SetActive(false);
			btnItem2.SetActive(false);

			if(objItemUseEffect != null)
				objItemUseEffect.SetActive(false);

			return;
		}

		// This uses the data of the player whose turn is set, not necessarily the local user, so
		// reserved items are consumed for that session.
		UserData userData = Singleton<UserManager>.Instance.GetUserData(m_player.SessionID);
		
		// A reserved slot is set back to None, its marker hidden and its button retired before
		// UseItem is called with the inventory entry.
		if(m_item1 != null && userData.playerData.GetConsumeItemState(m_item1.ID) == TableHeader.Enum_ConsumeItemState.Reserve)
		{
			// reserved state.
			GameItem item = userData.Items.Find(r => r.TableID == m_item1.ID);
			if (item != null)
			{
				// release reserve.
				userData.playerData.SetConsumeItemState(m_item1.ID, TableHeader.Enum_ConsumeItemState.None);
				
				objUseItem1.SetActive(false);
				
				m_activeBtn1 = false;
				btnItem1.SetActive(m_activeBtn1);
				
				userData.playerData.UseItem(item);
			}
		}
		
		if(m_item2 != null && userData.playerData.GetConsumeItemState(m_item2.ID) == TableHeader.Enum_ConsumeItemState.Reserve)
		{
			// reserved state.
			GameItem item = userData.Items.Find(r => r.TableID == m_item2.ID);
			if (item != null)
			{
				// release reserve.
				userData.playerData.SetConsumeItemState(m_item2.ID, TableHeader.Enum_ConsumeItemState.None);
				
				objUseItem2.SetActive(false);
				
				m_activeBtn2 = false;
				btnItem2.SetActive(m_activeBtn2);
				
				userData.playerData.UseItem(item);
			}
		}
	}

	/// <summary>
	/// Adds nothing to the base behaviour.
	/// </summary>
	public override void SetArrowCount()
	{
		base.SetArrowCount ();
	}

	public override void SetPull(bool enabled)
	{
		if(Singleton<GlobalData>.Instance.IsNetPlay() == false)
		{
			// netplay only.
			btnItem1.SetActive(false);
			btnItem2.SetActive(false);

			base.SetPull(enabled);
			return;
		}
		
		// While the intro camera is showing, the buttons are left unchanged and only the base call
		// runs.
		if(Singleton<GlobalData>.Instance.show_intro_camera == false)
		{
			
			if(enabled == false)
			{
				btnItem1.SetActive(false);
				btnItem2.SetActive(false);
			}
			else
			{
				// Turning pull back on restores only the slots that have an item, and only as far
				// as their active flags allow.
				if(m_item1 != null)
					btnItem1.SetActive(m_activeBtn1);
				
				if(m_item2 != null)
					btnItem2.SetActive(m_activeBtn2);
			}
		}
		
		base.SetPull(enabled);
	}
	/// <summary>
	/// Releases the click lock; the slot whose item id matches is retired for the rest of the
	/// match, with slot 1 checked first.
	/// </summary>
	public override void SetUseBtn(int table_item_id)
	{
		m_enableBtn = true;
		
		if(m_item1 != null && m_item1.ID == table_item_id)
		{
			m_activeBtn1 = false;
			btnItem1.SetActive(m_activeBtn1);
		}
		else if(m_item2 != null && m_item2.ID == table_item_id)
		{
			m_activeBtn2 = false;
			btnItem2.SetActive(m_activeBtn2);
		}
	}
	/// <summary>
	/// Releases the click lock and shows or hides the reserve marker of the slot whose item id
	/// matches.
	/// </summary>
	public override void SetReserveBtn(int table_item_id, bool enabled)
	{
		m_enableBtn = true;
		
		if(m_item1 != null && m_item1.ID == table_item_id)
		{
			objUseItem1.SetActive(enabled);
		}
		else if(m_item2 != null && m_item2.ID == table_item_id)
		{
			objUseItem2.SetActive(enabled);
		}
	}

	/// <summary>
	/// Adds nothing to the base behaviour.
	/// </summary>
	public override void CloseAllPopup()
	{
		base.CloseAllPopup ();
	}
}
