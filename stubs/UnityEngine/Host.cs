// Stand-in for the engine's player loop: the host (example, tests) drives frames on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Host
	{
		internal class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static bool s_inFrame;
		private static bool s_endOfFrame;
		internal static Action s_nextFrame;

		/// <summary>One frame: the scene loaded last frame, Start, coroutines, Invoke, Update, LateUpdate, end-of-frame coroutines, destroys.</summary>
		public static void Step(float deltaTime = 1f / 30f)
		{
			Time.Advance(deltaTime);
			Action next = s_nextFrame;
			s_nextFrame = null;
			if (next != null)
				next();
			s_inFrame = true;
			try
			{
				foreach (Component c in s_components.ToArray())
				{
					if (!c.m_started && c.m_awoken && IsLive(c))
					{
						c.m_started = true;
						Call(c, "Start");
					}
				}
				// Coroutines resume here before any Update; Unity resumes yield null,
				// WaitForSeconds and WWW waits after all Update calls and before LateUpdate.
				RunCoroutines();
				foreach (InvokeEntry e in s_invokes.ToArray())
				{
					if (Object.IsNull(e.owner))
					{
						s_invokes.Remove(e);
						continue;
					}
					if (Time.time < e.at)
						continue;
					if (e.repeat > 0f)
						e.at += e.repeat;
					else
						s_invokes.Remove(e);
					CallMethod(e.owner, e.method, null, false);
				}
				foreach (Component c in s_components.ToArray())
				{
					if (c.m_started && IsLive(c))
						Call(c, "Update");
				}
				foreach (Component c in s_components.ToArray())
				{
					if (c.m_started && IsLive(c))
						Call(c, "LateUpdate");
				}
				s_endOfFrame = true;
				RunCoroutines();
			}
			finally
			{
				s_endOfFrame = false;
				s_inFrame = false;
			}
			foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
			{
				if (Time.time >= d.Value)
				{
					s_destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
			Input.EndFrame();
		}

		/// <summary>Steps frames, sleeping 1 ms between them so replies can arrive, until done() holds.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Step();
				System.Threading.Thread.Sleep(1);
			}
			return done();
		}

		/// <summary>Destroys every object, and resets time, scenes, input, the network and the in-memory PlayerPrefs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			s_objects.Clear();
			s_components.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_nextFrame = null;
			Time.ResetClock();
			Input.ResetInput();
			SceneManagement.SceneManager.ResetScenes();
			PlayerPrefs.ResetPrefs();
			Application.HasQuit = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		private static bool IsLive(Component c)
		{
			if (c.m_destroyed || !c.m_gameObject.activeInHierarchy)
				return false;
			Behaviour b = c as Behaviour;
			return b == null || b.m_enabled;
		}

		internal static Component Create(GameObject go, Type type)
		{
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.m_gameObject = go;
			if (c is Behaviour b)
				b.m_enabled = true;
			go.m_components.Add(c);
			// The constructor runs after m_gameObject is set, so it can read gameObject, which
			// Unity forbids inside a MonoBehaviour constructor.
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
				ctor.Invoke(c, null);
			return c;
		}

		internal static void Added(Component c)
		{
			if (c.m_gameObject.m_isAsset)
				return;
			s_components.Add(c);
			if (c.m_gameObject.activeInHierarchy)
				Wake(c);
		}

		private static void Wake(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Call(c, "Awake");
			}
			if (!c.m_destroyed && c is Behaviour b && b.m_enabled && c.m_gameObject.activeInHierarchy)
				Call(c, "OnEnable");
		}

		/// <summary>Runs Awake/OnEnable or OnDisable through the part of the tree whose activeInHierarchy changed.</summary>
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed)
					continue;
				if (nowActive)
					Wake(c);
				else
				{
					if (c.m_awoken && c is Behaviour b && b.m_enabled)
						Call(c, "OnDisable");
					StopCoroutines(co => ReferenceEquals(co.m_owner, c));
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf)
					ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void QueueDestroy(Object obj, float at)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.m_children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray())
					DestroyComponent(c, active);
				go.transform.Detach();
				go.transform.m_destroyed = true;
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (obj is Transform)
				DestroyNow(((Transform)obj).gameObject);
			else if (obj is Component comp)
			{
				DestroyComponent(comp, comp.m_gameObject.activeInHierarchy);
				comp.m_gameObject.m_components.Remove(comp);
			}
			else
				obj.m_destroyed = true;
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (c.m_destroyed)
				return;
			if (c.m_awoken)
			{
				if (active && c is Behaviour b && b.m_enabled)
					Call(c, "OnDisable");
				Call(c, "OnDestroy");
			}
			if (!(c is Transform))
				c.m_destroyed = true;
			s_components.Remove(c);
			StopCoroutines(co => ReferenceEquals(co.m_owner, c));
			s_invokes.RemoveAll(e => ReferenceEquals(e.owner, c));
		}

		/// <summary>Methods of that name on the type and its bases, most derived first.</summary>
		private static MethodInfo[] Methods(Type type, string name)
		{
			lock (s_methods)
			{
				if (!s_methods.TryGetValue((type, name), out MethodInfo[] found))
				{
					List<MethodInfo> list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
						list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
					found = list.ToArray();
					s_methods[(type, name)] = found;
				}
				return found;
			}
		}

		/// <summary>Calls a lifecycle method; a returned IEnumerator (Start) runs as a coroutine.</summary>
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null)
				return;
			object r = Invoke(m, c, null);
			if (r is IEnumerator e && c is MonoBehaviour mb)
				StartCoroutine(mb, e, null);
		}

		internal static bool CallMessage(Component c, string name, object value)
		{
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0)
				return false;
			object r = CallMethod(c, name, value, true);
			if (r is IEnumerator e && c is MonoBehaviour mb)
				StartCoroutine(mb, e, name);
			return true;
		}

		/// <summary>Calls a method by name with the value when it takes one parameter; returns its result.</summary>
		internal static object CallMethod(Component c, string name, object value, bool wantResult)
		{
			MethodInfo[] ms = Methods(c.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms.FirstOrDefault();
			if (m == null)
			{
				if (!wantResult)
					Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { Convert(value, ps[0].ParameterType) };
			return Invoke(m, c, args);
		}

		private static object Convert(object value, Type type)
		{
			if (value is AnimationEvent ev && type != typeof(AnimationEvent))
			{
				if (type == typeof(string))
					return ev.stringParameter;
				if (type == typeof(int))
					return ev.intParameter;
				if (type == typeof(float))
					return ev.floatParameter;
				value = ev.objectReferenceParameter;
			}
			if (value == null || type.IsInstanceOfType(value))
				return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
			try
			{
				return System.Convert.ChangeType(value, type);
			}
			catch (Exception)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
		}

		private static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (match(co))
				{
					co.m_done = true;
					s_coroutines.Remove(co);
				}
			}
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested.</summary>
		private static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				if (co.m_stack.Count == 0)
				{
					co.m_done = true;
					break;
				}
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.m_done = true;
					break;
				}
				if (co.m_done)
					break;
				if (!more)
				{
					co.m_stack.Pop();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested)
				{
					co.m_stack.Push(nested);
					continue;
				}
				co.m_wait = cur;
				co.m_waitFrame = Time.frameCount + (s_endOfFrame ? 1 : 0);
				if (cur is WaitForSeconds ws)
					co.m_waitUntil = Time.time + ws.m_seconds;
				return;
			}
			s_coroutines.Remove(co);
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame)
				return s_endOfFrame && Time.frameCount >= co.m_waitFrame;
			if (s_endOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.m_waitUntil;
			if (w is Coroutine other)
				return other.m_done;
			if (w is WWW www)
				return www.isDone;
			return Time.frameCount > co.m_waitFrame;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
					continue;
				if (Object.IsNull(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy)
				{
					co.m_done = true;
					s_coroutines.Remove(co);
					continue;
				}
				if (Ready(co))
					Advance(co);
			}
		}
	}
}
