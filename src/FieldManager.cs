using UnityEngine;

/// <summary>
/// The field of the match: its targets, and the consumable items offered in it (shop ids from the
/// settings, slot 1 and slot 2 separated by a comma; the Sub list holds the bundles).
/// </summary>
public class FieldManager : VolatileMonoSingleton<FieldManager>
{
	public string GetConsumableItemIds()
	{
		return Singleton<TableManager>.Instance.GetConfigValue<string>("IngameConsumableItems") ?? ",";
	}

	public string GetConsumableItemIdsSub()
	{
		return Singleton<TableManager>.Instance.GetConfigValue<string>("IngameConsumableItemsSub") ?? ",";
	}

	// Distance from the field's origin to its farthest target, 0 with no target.
	public float GetMaxTargetDistance()
	{
		float max = 0f;
		foreach (TargetObject target in GetComponentsInChildren<TargetObject>())
			max = Mathf.Max(max, target.transform.position.z - transform.position.z);
		return max;
	}
}
