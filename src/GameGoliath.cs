using UnityEngine;

/// <summary>
/// Marketing analytics session. This build reports nowhere: it keeps the ids it is given. The
/// object comes from the MCGoliathObject view and lives across scenes.
/// </summary>
public class GameGoliath : MonoBehaviour
{
	public static GameGoliath Instance { get; private set; }

	public static string facebookBusinessIdnr;
	public static string user_id;
	public static string sessionId;
	public static string facebookIdnr;

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
