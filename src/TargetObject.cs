using UnityEngine;

/// <summary>
/// A target of the field; the field's depth is where its farthest target stands.
/// </summary>
public class TargetObject : MonoBehaviour
{
	// A round face as wide as the target's scale.
	public float Radius
	{
		get { return transform.localScale.x * 0.5f; }
	}
}
