/*
 * Keeps the component's GameObject and Transform in fields, and routes its active state and local
 * position through them, so subclasses skip the engine lookup on each call.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour with its object and transform looked up once, on first use.
/// </summary>
public class MonoBehaviourObject : MonoBehaviour
{
	private GameObject m_gameObject;
	private Transform m_transform;

	public GameObject _gameObject
	{
		get
		{
			// The engine's overloaded == counts a destroyed object as null, so the lookup runs
			// again then.
			if (m_gameObject == null)
				m_gameObject = gameObject;
			return m_gameObject;
		}
	}

	public Transform _transform
	{
		get
		{
			if (m_transform == null)
				m_transform = transform;
			return m_transform;
		}
	}

	public bool _activeSelf
	{
		get { return _gameObject.activeSelf; }
	}

	public Vector3 _localPosition
	{
		get { return _transform.localPosition; }
		set { _transform.localPosition = value; }
	}

	public void SetActive(bool active)
	{
		_gameObject.SetActive(active);
	}
}
