using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using TableHeader;

/// <summary>
/// Holds the game tables: each table is a JSON array of TableHeader_&lt;TableType&gt; rows, looked up
/// by the row's ID (or Key) field.
/// </summary>
public class TableManager : Singleton<TableManager>
{
	public enum TableType
	{
		CommonConfig,
		Store_New4,
		ItemBase,
		Reward,
		RewardCenterKey,
		RewardCenter_New,
		ProgressiveVideoAds,
		ChallengePreset,
		BingoStageData,
		RandomStageData,
		PvPStageInfo_New3,
		UserLevel,
		DetailInfoAndReward,
		ArrowResource,
		FieldResource,
	}

	private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions
	{
		IncludeFields = true,
		Converters = { new JsonStringEnumConverter() },
	};

	private Dictionary<TableType, Dictionary<string, object>> m_tables = new Dictionary<TableType, Dictionary<string, object>>();

	public static Type GetRowType(TableType type)
	{
		return typeof(TableManager).Assembly.GetType("TableHeader.TableHeader_" + type);
	}

	/// <summary>
	/// Reads one table from its JSON text; false (and the table left as it was) when the text is not a
	/// list of rows.
	/// </summary>
	public bool LoadTable(TableType type, string json)
	{
		Type rowType = GetRowType(type);
		FieldInfo key = rowType.GetField("ID") ?? rowType.GetField("Key");
		Array rows;
		try
		{
			rows = JsonSerializer.Deserialize(json, rowType.MakeArrayType(), s_jsonOptions) as Array;
		}
		catch (JsonException)
		{
			return false;
		}
		if (rows == null)
			return false;

		Dictionary<string, object> table = new Dictionary<string, object>();
		foreach (object row in rows)
			table[Convert.ToString(key.GetValue(row), CultureInfo.InvariantCulture)] = row;
		m_tables[type] = table;
		return true;
	}

	public void Clear()
	{
		m_tables.Clear();
	}

	public static T GetData<T>(TableType type, int key) where T : class
	{
		return GetData<T>(type, key.ToString(CultureInfo.InvariantCulture));
	}

	public static T GetData<T>(TableType type, string key) where T : class
	{
		Dictionary<string, object> table;
		object row;
		if (key != null && Instance.m_tables.TryGetValue(type, out table) && table.TryGetValue(key, out row))
			return row as T;
		return null;
	}

	private static List<T> GetRows<T>(TableType type)
	{
		List<T> list = new List<T>();
		Dictionary<string, object> table;
		if (Instance.m_tables.TryGetValue(type, out table))
		{
			foreach (object row in table.Values)
				list.Add((T)row);
		}
		return list;
	}

	/// <summary>
	/// CommonConfig's Value1 for the key as T; a bool is "1" or "true". default(T) when the key is missing.
	/// </summary>
	public T GetConfigValue<T>(string key)
	{
		TableHeader_CommonConfig row = GetData<TableHeader_CommonConfig>(TableType.CommonConfig, key);
		if (row == null || string.IsNullOrEmpty(row.Value1))
			return default(T);
		if (typeof(T) == typeof(bool))
			return (T)(object)(row.Value1 == "1" || string.Equals(row.Value1, "true", StringComparison.OrdinalIgnoreCase));
		return (T)Convert.ChangeType(row.Value1, typeof(T), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The row with that id in the table of row type T (TableHeader_ItemBase, TableHeader_Store_New4 ...).
	/// </summary>
	public T GetItemDetailData<T>(int id) where T : class
	{
		return GetData<T>((TableType)Enum.Parse(typeof(TableType), typeof(T).Name.Substring("TableHeader_".Length)), id);
	}

	/// <summary>
	/// The look of an item (e.g. TableHeader_ArrowResource) by its id.
	/// </summary>
	public T GetItemShapeData<T>(int id) where T : class
	{
		return GetItemDetailData<T>(id);
	}

	public TableHeader_FieldResource GetFieldShapeData(int id)
	{
		return GetData<TableHeader_FieldResource>(TableType.FieldResource, id);
	}

	/// <summary>
	/// The shop entries sold through the store (those with a ProductID).
	/// </summary>
	public List<TableHeader_Store_New4> GetInAppItems()
	{
		return GetRows<TableHeader_Store_New4>(TableType.Store_New4).FindAll(r => !string.IsNullOrEmpty(r.ProductID));
	}

	/// <summary>
	/// The shop id of a store product, 0 when none sells it.
	/// </summary>
	public int GetInAppItemID(string productID)
	{
		TableHeader_Store_New4 row = GetInAppItems().Find(r => r.ProductID == productID);
		return row != null ? row.ID : 0;
	}

	/// <summary>
	/// The shop entries selling items of that kind, each with its item.
	/// </summary>
	public List<KeyValuePair<TableHeader_Store_New4, TableHeader_ItemBase>> GetStoreItems(Enum_ItemType type)
	{
		List<KeyValuePair<TableHeader_Store_New4, TableHeader_ItemBase>> list = new List<KeyValuePair<TableHeader_Store_New4, TableHeader_ItemBase>>();
		foreach (TableHeader_Store_New4 store in GetRows<TableHeader_Store_New4>(TableType.Store_New4))
		{
			TableHeader_ItemBase item = GetData<TableHeader_ItemBase>(TableType.ItemBase, store.ItemTableID);
			if (item != null && item.ItemType == type)
				list.Add(new KeyValuePair<TableHeader_Store_New4, TableHeader_ItemBase>(store, item));
		}
		return list;
	}

	/// <summary>
	/// The shop entries of a shop category, in table order.
	/// </summary>
	public List<TableHeader_Store_New4> GetShopItems(Enum_ShopCategoryType category)
	{
		return GetRows<TableHeader_Store_New4>(TableType.Store_New4).FindAll(r => r.ShopCategory == category);
	}

	/// <summary>
	/// The store price label of a shop entry, e.g. "$4.99".
	/// </summary>
	public static string GetIAPValue(TableHeader_Store_New4 data)
	{
		return string.Format(CultureInfo.InvariantCulture, "${0:0.00}", data.Price);
	}

	public static bool IsBingoStage(int stageID)
	{
		return GetData<TableHeader_BingoStageData>(TableType.BingoStageData, stageID) != null;
	}

	public static bool IsRandomStage(int stageID)
	{
		return GetData<TableHeader_RandomStageData>(TableType.RandomStageData, stageID) != null;
	}

	public static int GetRewardChip(StageFeeData data)
	{
		return data.RewardChip;
	}

	public static int GetRentFee(StageFeeData data)
	{
		return data.RentFee;
	}

	public static int GetEntryFee(StageFeeData data)
	{
		return data.EntryFee;
	}

	/// <summary>
	/// What the player pays to play the stage: the entry fee and the rent fee.
	/// </summary>
	public static int GetTotalFee(StageFeeData data)
	{
		return data.EntryFee + data.RentFee;
	}
}
