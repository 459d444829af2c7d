// Stand-in for the engine's view deserialization and Instantiate: prefab views are built from their component
// names, null serialized fields get child objects, live objects are cloned with their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// FillFields gives each null serialized field of a new, non-asset component a value, and
	/// nested calls stop at depth six: a GameObject or component field gets a new child named after
	/// it (a component type that is abstract or already on the object or an ancestor is skipped),
	/// an array takes its length from t_arrays, and a list starts empty. Build sets the prefab's
	/// maps only while adding components and restores the outer ones after. Instantiate clones in
	/// two passes: CloneTree copies the tree with filling off and maps originals to copies, then
	/// CopyFields repoints references into the copy and leaves others as they were.
	/// </summary>
	internal static class Views
	{
		internal class PrefabInfo
		{
			public string name;
			public string[] components = new string[0];
			public Dictionary<string, int> arrays = new Dictionary<string, int>();
			public Dictionary<string, string[]> children = new Dictionary<string, string[]>();
		}

		private const int MaxDepth = 6;
		[ThreadStatic] private static Dictionary<string, int> t_arrays;
		[ThreadStatic] private static Dictionary<string, string[]> t_children;
		[ThreadStatic] private static int t_depth;
		[ThreadStatic] private static bool t_cloning;
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		internal static Transform TransformOf(Object o)
		{
			if (o is GameObject go)
				return go.transform;
			return (o as Component)?.transform;
		}

		internal static Type FindType(string name)
		{
			lock (s_types)
			{
				if (!s_types.TryGetValue(name, out Type type))
				{
					type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => SafeTypes(a)).FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
					s_types[name] = type;
				}
				return type;
			}
		}

		private static Type[] SafeTypes(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				return ex.Types.Where(t => t != null).ToArray();
			}
		}

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Views).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(f))
						yield return f;
				}
			}
		}

		private static bool IsUserClass(Type t)
		{
			return t.IsClass && !t.IsArray && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// <summary>Fills the null serialized fields of a new component (skipped while cloning).</summary>
		internal static void FillFields(Component c)
		{
			if (t_cloning || c.gameObject.m_isAsset)
				return;
			if (t_depth >= MaxDepth)
				return;
			t_depth++;
			try
			{
				FillObject(c, c.gameObject);
			}
			finally
			{
				t_depth--;
			}
		}

		private static void FillObject(object target, GameObject owner)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null)
					continue;
				object v = MakeValue(f.FieldType, f.Name, owner);
				if (v != null)
					f.SetValue(target, v);
			}
		}

		private static object MakeValue(Type type, string name, GameObject owner)
		{
			if (type == typeof(GameObject))
				return Child(owner, name).gameObject;
			if (typeof(Component).IsAssignableFrom(type))
			{
				// A Transform field gets its own child: every ancestor has a Transform.
				if (type.IsAbstract || (type != typeof(Transform) && OnAncestor(owner, type)))
					return null;
				GameObject child = Child(owner, name).gameObject;
				return type == typeof(Transform) ? child.transform : child.AddComponent(type);
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				int n = 0;
				if (t_arrays != null)
					t_arrays.TryGetValue(name, out n);
				Array a = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++)
					a.SetValue(MakeValue(et, name + i, owner), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (IsUserClass(type))
			{
				object o = Activator.CreateInstance(type, true);
				FillObject(o, owner);
				return o;
			}
			return null;
		}

		private static bool OnAncestor(GameObject owner, Type type)
		{
			for (Transform t = owner.transform; t != null; t = t.parent)
			{
				if (t.gameObject.m_components.Any(c => type.IsInstanceOfType(c) || c.GetType().IsAssignableFrom(type)))
					return true;
			}
			return false;
		}

		// A child for a field; the view names the components it carries besides the field's own.
		private static Transform Child(GameObject owner, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			string[] components;
			if (t_children != null && t_children.TryGetValue(name, out components))
			{
				foreach (string n in components)
					go.AddComponent(FindType(n));
			}
			return go.transform;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldStays)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
				return CloneAsset(original);
			GameObject root;
			if (src.m_prefab != null)
				root = Build(src.m_prefab);
			else
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				t_cloning = true;
				try
				{
					root = CloneTree(src, map, pairs);
				}
				finally
				{
					t_cloning = false;
				}
				root.name = src.name + "(Clone)";
				foreach (KeyValuePair<Component, Component> p in pairs)
					CopyFields(p.Key, p.Value, map);
			}
			if (parent != null)
				root.transform.SetParent(parent, worldStays);
			if (src.m_activeSelf)
				root.SetActive(true);
			if (original is Component comp)
			{
				int index = src.m_components.IndexOf(comp);
				return root.m_components[index];
			}
			return root;
		}

		private static Object CloneAsset(Object original)
		{
			Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>A new inactive object named like the prefab, with its components (serialized fields filled).</summary>
		private static GameObject Build(PrefabInfo info)
		{
			GameObject go = new GameObject(info.name);
			go.m_activeSelf = false;
			Dictionary<string, int> old = t_arrays;
			Dictionary<string, string[]> oldChildren = t_children;
			t_arrays = info.arrays;
			t_children = info.children;
			try
			{
				foreach (string n in info.components)
				{
					Type t = FindType(n);
					if (t == null)
						Debug.LogError("Prefab " + info.name + ": no component type " + n);
					else
						go.AddComponent(t);
				}
			}
			finally
			{
				t_arrays = old;
				t_children = oldChildren;
			}
			return go;
		}

		private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = false;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform st = src.transform, dt = go.transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[src] = go;
			map[st] = dt;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component n = go.AddComponent(c.GetType());
				if (c is Behaviour b)
					((Behaviour)n).m_enabled = b.m_enabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children)
			{
				GameObject cc = CloneTree(child.gameObject, map, pairs);
				cc.transform.SetParent(dt, false);
				cc.m_activeSelf = child.gameObject.m_activeSelf;
			}
			return go;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in AllCopied(from.GetType()))
				f.SetValue(to, CloneValue(f.GetValue(from), map));
		}

		/// <summary>Serialized fields; engine stand-in types copy their own state fields too.</summary>
		private static IEnumerable<FieldInfo> AllCopied(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Views).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					if (engine ? !f.FieldType.IsGenericType : IsSerialized(f) && Copyable(f.FieldType))
						yield return f;
				}
			}
		}

		private static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || IsUserClass(t))
				return true;
			if (t.IsArray)
				return Copyable(t.GetElementType());
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
		}

		private static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(CloneValue(e, map));
				return n;
			}
			if (IsUserClass(v.GetType()))
			{
				object n = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
