using System;
using System.Collections.Generic;
using Nettention.Proud;
using TableHeader;

/// <summary>
/// A player's account data as the server sends it, with the items they equip and the state of the
/// consumable items they asked to use in a match.
/// </summary>
public class Player
{
	public long ID;
	public long SessionID;
	public string NickName;
	public string FBUserID;
	public string Country;
	public int Level;
	public long Exp;
	public long Chip;
	public long Cash;
	public int Stamina;
	public DateTime StaminaTime;
	public int AILevel;
	public List<int> EquipIdList = new List<int>();

	private List<GameItem> m_equipItems = new List<GameItem>();
	private Dictionary<int, Enum_ConsumeItemState> m_consumeStates = new Dictionary<int, Enum_ConsumeItemState>();

	/// <summary>
	/// The held items that EquipIdList names, made by MakeEquipGameList.
	/// </summary>
	public List<GameItem> EquipGameList
	{
		get { return m_equipItems; }
	}

	public void SetMessage(Message msg)
	{
		NetworkCommon.PackableUtil.Read(msg, this);
	}

	public void MakeEquipGameList(List<GameItem> items)
	{
		m_equipItems = items.FindAll(r => EquipIdList.Contains(r.TableID));
	}

	/// <summary>
	/// Equips the item in place of the one of the same kind. Its caller (a purchase reply) rebuilds
	/// nothing after it, so the local user's equip list is rebuilt here.
	/// </summary>
	public void ChangeEquipItem(TableHeader_ItemBase item)
	{
		// Only an equipment item (bow or arrow) changes the equipment.
		if (item.ItemType != Enum_ItemType.Bow && item.ItemType != Enum_ItemType.Arrow)
			return;
		EquipIdList.RemoveAll(id =>
		{
			TableHeader_ItemBase equipped = TableManager.GetData<TableHeader_ItemBase>(TableManager.TableType.ItemBase, id);
			return equipped != null && equipped.ItemType == item.ItemType;
		});
		EquipIdList.Add(item.ID);
		MakeEquipGameList(Singleton<UserManager>.Instance.LocalUser.Items);
	}

	/// <summary>
	/// Drops the equipped ids the item table does not know.
	/// </summary>
	public void ValidateItems()
	{
		EquipIdList.RemoveAll(id => TableManager.GetData<TableHeader_ItemBase>(TableManager.TableType.ItemBase, id) == null);
		m_equipItems.RemoveAll(r => !EquipIdList.Contains(r.TableID));
	}

	public long GetDisplayChipValue()
	{
		return Chip;
	}

	/// <summary>
	/// Called when a match ends; the shown chips follow Chip as the server sends it, so nothing is
	/// held back to drop.
	/// </summary>
	public void ClearDisplayChip()
	{
	}

	public string GetDisplayChip()
	{
		return string.Format("{0:#,0}", Chip);
	}

	public string GetDisplayCash()
	{
		return string.Format("{0:#,0}", Cash);
	}

	public int GetDisplayStamina()
	{
		return Stamina;
	}

	public Enum_ConsumeItemState GetConsumeItemState(int tableID)
	{
		Enum_ConsumeItemState state;
		return m_consumeStates.TryGetValue(tableID, out state) ? state : Enum_ConsumeItemState.None;
	}

	public void SetConsumeItemState(int tableID, Enum_ConsumeItemState state)
	{
		m_consumeStates[tableID] = state;
	}

	/// <summary>
	/// One use of the item: a durable point less, and no use reserved any more.
	/// </summary>
	public void UseItem(GameItem item)
	{
		if (item.DurablePoint > 0)
			item.DurablePoint--;
		m_consumeStates.Remove(item.TableID);
	}
}
