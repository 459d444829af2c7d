using UnityEngine;

/// <summary>
/// The field of the match: its targets, the wind it draws for each shot, and the consumable items
/// offered in it (shop ids from the settings, slot 1 and slot 2 separated by a comma; the Sub list
/// holds the bundles).
/// </summary>
public class FieldManager : VolatileMonoSingleton<FieldManager>
{
	// The strongest side wind the field blows, in m/s.
	const float MAX_WIND = 4f;

	// The wind of the coming shot: across the field, to the right when positive.
	public Vector3 Wind { get; private set; }

	// A new wind for the next shot.
	public Vector3 DrawWind()
	{
		Wind = new Vector3(Random.Range(-MAX_WIND, MAX_WIND), 0f, 0f);
		return Wind;
	}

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
