// Stand-in for the engine's GameObject: components, active state, hierarchy through its Transform, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_kept;
		internal bool m_isAsset;
		internal Views.PrefabInfo m_prefab;
		private Transform m_transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_transform = (Transform)Host.Create(this, typeof(Transform));
			Host.s_objects.Add(this);
		}

		internal GameObject(Views.PrefabInfo prefab)
		{
			name = prefab.name;
			m_isAsset = true;
			m_prefab = prefab;
			m_transform = (Transform)Host.Create(this, typeof(Transform));
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_isAsset || !m_activeSelf)
					return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value)
				return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (was != activeInHierarchy)
				Host.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
				return m_transform;
			Component c = Host.Create(this, type);
			Views.FillFields(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c is T t)
					return t;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				// Inactive objects are searched too, whereas Unity skips them unless
				// includeInactive is set.
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		/// <summary>Calls the method on every component of an active object; inactive objects get nothing.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (!c.m_destroyed && Host.CallMessage(c, methodName, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Matches the whole name only; Unity also reads a name containing '/' as a path
			// through the hierarchy.
			return Host.s_objects.FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && g.name == name);
		}
	}
}
