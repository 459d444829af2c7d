using UnityEngine;

/// <summary>
/// Base of the target widgets of the HUD: shown while a game runs, told of hits and of each turn.
/// </summary>
public class UIObjectTargetIndicator : MonoBehaviour
{
	void Awake()
	{
		Awaken();
	}

	protected virtual void Awaken()
	{
	}

	public virtual void Activate()
	{
		gameObject.SetActive(true);
	}

	public virtual void Clear()
	{
		gameObject.SetActive(false);
	}

	// rate_x and rate_y place the hit on the target face, -1..1 from its centre.
	public virtual void AddHit(bool my_team, float rate_x, float rate_y)
	{
	}

	public virtual void UpdateData(int fire_count, int total_count, PlayRule.RoundInfo roundInfo, Player next_player)
	{
	}
}
