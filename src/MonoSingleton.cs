using UnityEngine;

/// <summary>
/// Kept component like Singleton, with OnAwake run from its Awake.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Object.FindObjectOfType<T>();
				if (s_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					Object.DontDestroyOnLoad(go);
					s_instance = go.AddComponent<T>();
				}
			}
			return s_instance;
		}
	}

	public static T Instance_noneCreate
	{
		get
		{
			if (s_instance == null)
				s_instance = Object.FindObjectOfType<T>();
			return s_instance;
		}
	}

	private void Awake()
	{
		s_instance = this as T;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
