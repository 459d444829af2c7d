/*
 * Pools ArrowObject instances made from a prefab under this transform: a queue of idle arrows and
 * a list of arrows handed out for play. GetArrow looks up the resource data, dequeues an arrow or
 * creates one, loads it, and tracks it unless it is for display. Free and ClearArrows clear arrows
 * and put them back in the queue. Get finds a tracked arrow by its Rigidbody.
 */
using System.Collections.Generic;
using UnityEngine;
using TableHeader;

using ArrowCallback = ArrowObject.delegateArrowLoading;

public class ArrowManager : VolatileMonoSingleton<ArrowManager>
{
	[SerializeField]
	GameObject prefabArrow = null;

	Queue<ArrowObject> m_queuePool = new Queue<ArrowObject>();
	List<ArrowObject> m_listActivated = new List<ArrowObject>();
	private Transform m_trans = null;

	public ArrowManager() { }

	protected override void OnAwaken()
	{
		base.OnAwaken();
		this.m_trans = this.transform;
	}

	protected override void OnDestroyed()
	{
		base.OnDestroyed();
		ClearArrows();
		m_queuePool.Clear();
		m_listActivated.Clear();
	}

	public void InitPool(int count)
	{
		// The pool is filled only when empty, so repeated calls do not grow it.
		if (m_queuePool.Count > 0)
			return;

		for (int i = 0; i < count; ++i)
		{
			CreateArrow();
		}
	}

	public void ClearArrows()
	{
		for (int i = 0, max = m_listActivated.Count; i < max; ++i)
		{
			ArrowObject obj = m_listActivated[i];
			if (obj == null)
				continue;

			// Skips arrows already in the queue so that none is queued twice; the Contains check
			// is a linear scan.
			if (m_queuePool.Contains(obj))
				continue;
			obj.Clear(m_trans);
			m_queuePool.Enqueue(obj);
		}
		m_listActivated.Clear();
	}

	ArrowObject CreateArrow()
	{
		GameObject instance = GameObject.Instantiate(prefabArrow);
		instance.transform.parent = m_trans;
		ArrowObject arrow = instance.GetComponent<ArrowObject>();
		m_queuePool.Enqueue(arrow);
		// New arrows wait inactive in the queue until GetArrow loads them.
		instance.SetActive(false);

		return arrow;
	}

	public ArrowObject GetDisplayArrow(int id, bool use_alternative, ArrowCallback callback)
	{
        // Display arrows are not tracked, so ClearArrows never reclaims them; they must go back
        // through Free.
        return GetArrow(id, use_alternative, true, callback);
	}

	public ArrowObject GetArrow(int id, bool use_alternative, bool is_display_mode = false, ArrowCallback callback = null)
	{
		TableHeader_ArrowResource data = Singleton<TableManager>.Instance.GetItemShapeData<TableHeader_ArrowResource>(id);
		// An unknown id returns null without touching the pool.
		if (data == null)
			return null;

		// The pool grows by one on demand and is never shrunk.
		if (m_queuePool.Count == 0)
			CreateArrow();

		ArrowObject arrow = m_queuePool.Dequeue();
		arrow.Load(data, callback, use_alternative);

		// 디스플레이 모드가 아닐 시 활성리스트에 넣어준다.
		if (!is_display_mode)
			m_listActivated.Add(arrow);
		return arrow;
	}

	public ArrowObject Get(Rigidbody arrow)
	{
		// Searches only tracked arrows and returns null when none uses this Rigidbody.
		return m_listActivated.Find(r => r.RigidBody == arrow);
	}

	public void Free(ArrowObject obj)
	{
		// Freeing an arrow that is already queued does nothing, and removing an untracked display
		// arrow from the list is harmless.
		if (m_queuePool.Contains(obj))
			return;

		obj.Clear(m_trans);
		m_listActivated.Remove(obj);
		m_queuePool.Enqueue(obj);
	}
}
