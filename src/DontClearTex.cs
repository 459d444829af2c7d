using UnityEngine;

/// <summary>
/// Marks a UITexture whose texture is kept when its popup stops.
/// </summary>
public class DontClearTex : MonoBehaviour
{
}
