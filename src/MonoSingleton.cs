/// <summary>
/// Kept component like Singleton, with OnAwake run from its Awake.
/// </summary>
public class MonoSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
{
	private void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
