using UnityEngine;

/// <summary>
/// The archer of one player in the match scene; arrows leave from its position.
/// </summary>
public class Shooter : MonoBehaviour
{
	public long SessionID;
	// A crosshair item puts the aim back on the target after each shot.
	public bool IsCrossHairEquiped;

	public Vector3 FireStartPos
	{
		get { return transform.position; }
	}
}
