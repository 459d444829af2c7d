using UnityEngine;

/// <summary>
/// A target of the field; the field's depth is where its farthest target stands.
/// </summary>
public class TargetObject : MonoBehaviour
{
}
