/*
 * Scene-bound singleton: Instance looks up the scene's component or makes a new GameObject holding
 * one, and each Awake takes the slot for the newest component.
 */
using UnityEngine;

/// <summary>
/// Singleton component that belongs to its scene and dies with it.
/// </summary>
public class VolatileMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (Instance_noneCreate == null)
				s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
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
		OnAwaken();
	}

	private void OnDestroy()
	{
		OnDestroyed();
		// An older component destroyed after a newer one woke leaves the newer one in place.
		if (s_instance == this)
			s_instance = null;
	}

	protected virtual void OnAwaken()
	{
	}

	protected virtual void OnDestroyed()
	{
	}
}
