using UnityEngine;

/// <summary>
/// One received reward in the get-item popup: its name and amount.
/// </summary>
public class UIObjectGetItemData : MonoBehaviour
{
	#region UNITY_IN_INSPECTOR
	[SerializeField]
	UILabel labelName;

	[SerializeField]
	UILabel labelAmount;
	#endregion

	static readonly string[] s_statTerms = { "CategoryChip", "CategoryCash", "CategoryExp" };

	public void Activate(CommonDefines.EPlayerStat type, int amount)
	{
		Show(I2.Loc.LocalizationManager.GetTermTranslation(s_statTerms[(int)type]) ?? type.ToString(), amount);
	}

	public void Activate(int item_id, int amount)
	{
		TableHeader.TableHeader_ItemBase item = Singleton<TableManager>.Instance.GetItemDetailData<TableHeader.TableHeader_ItemBase>(item_id);
		// The table holds a term; an item missing from the table shows its id.
		string name = (item != null) ? (I2.Loc.LocalizationManager.GetTermTranslation(item.ItemDisplayName) ?? item.ItemDisplayName) : item_id.ToString();
		Show(name, amount);
	}

	void Show(string itemName, int amount)
	{
		gameObject.SetActive(true);
		labelName.text = itemName;
		labelAmount.text = "x" + amount.ToString("#,0");
	}
}
