// Stand-in for the Unity engine's object model: objects, game objects, components and transforms, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return !a ? !b : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o is null && !this; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Marks the object, or the whole tree, destroyed at once, unlike Unity, which destroys it
		/// at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g) g.DestroyTree();
			else if (obj is Component c) { c.go.components.Remove(c); c.destroyed = true; }
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.go;
			if (g) g.Root.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type) { return Scene.Components(false).Where(type.IsInstanceOfType).ToArray(); }

		/// <summary>
		/// Only a GameObject can be copied here; a component throws InvalidCastException, unlike
		/// Unity, which copies the component's game object and returns the matching component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Scene.Clone((GameObject)(Object)original); }

		/// <summary>
		/// The rotation is ignored here, while Unity applies it to the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Clone((GameObject)original, position); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T { name = typeof(T).Name }; }
	}

	public class Sprite : Object { }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true, prefab, kept;

		public GameObject(string name = "GameObject") : this(name, true) { }

		internal GameObject(string name, bool root)
		{
			this.name = name;
			transform = Attach(new Transform());
			if (root) Scene.roots.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal GameObject Root { get { return transform.parent == null ? this : transform.parent.gameObject.Root; } }
		internal bool InScene { get { return !destroyed && !Root.prefab; } }

		internal T Attach<T>(T c) where T : Component
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = Attach(new T());
			if (!Scene.loading && activeInHierarchy && InScene) Scene.Awake(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree())
					yield return g;
		}

		/// <summary>
		/// Only Awake is sent on activation and coroutines are stopped on deactivation; Unity also
		/// calls OnEnable and OnDisable, which this never does.
		/// </summary>
		public void SetActive(bool value)
		{
			self = value;
			if (!InScene) return;
			foreach (GameObject g in Tree().ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour b)
					{
						if (!g.activeInHierarchy) EngineLoop.StopCoroutines(b);
						else if (!Scene.loading) Scene.Awake(b);
					}
		}

		internal void DestroyTree()
		{
			foreach (GameObject g in Tree().ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			transform.SetParent(null);
			Scene.roots.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		/// <summary>
		/// A destroyed component still returns its game object here, where Unity throws
		/// MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.Start(this, routine); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.Stop(this, routine); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		/// <summary>
		/// A plain stored value here, so moving a parent leaves its children's position as it was,
		/// unlike Unity, where position follows the hierarchy.
		/// </summary>
		public Vector3 position { get; set; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get { return parentTransform; } }

		/// <summary>
		/// worldPositionStays is ignored, as no position is kept relative to a parent.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			parentTransform?.children.Remove(this);
			if (parentTransform == null) Scene.roots.Remove(go);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			else if (!go.destroyed && !go.prefab) Scene.roots.Add(go);
		}

		public int GetSiblingIndex() { return parentTransform == null ? Scene.roots.IndexOf(go) : parentTransform.children.IndexOf(this); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	// The loaded scene: its root objects, Awake, and copies made by Instantiate.
	static class Scene
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static bool loading;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<Component> Components(bool includeInactive)
		{
			return roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Component>(includeInactive));
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[(type, name)] = m;
		}

		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), message);
			if (m == null) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == args.Length ? args : null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Exception in " + b.GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		internal static GameObject Clone(GameObject original, Vector3? position = null)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(original, null, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						CopyFields(t, c, pair.Value, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position ?? copy.transform.position;
			roots.Add(copy);
			if (!loading)
				foreach (GameObject g in copy.Tree().ToArray())
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray()) Awake(c);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(original.name, false) { self = original.self };
			map[original] = g;
			map[original.transform] = g.transform;
			g.transform.position = original.transform.position;
			g.transform.localEulerAngles = original.transform.localEulerAngles;
			g.transform.localScale = original.transform.localScale;
			if (parent != null) g.transform.SetParent(parent);
			foreach (Component c in original.components.Skip(1))
			{
				Component n = g.Attach((Component)Activator.CreateInstance(c.GetType()));
				if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in original.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(Type t, object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
					f.SetValue(to, Copy(f.GetValue(from), map));
		}

		// Unity serializes a copy's own arrays, lists and serializable classes; references into the copied tree follow the copy.
		static object Copy(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object n) ? n : o;
				case string: return value;
				case Array a:
					Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
					return array;
				case IList list when value.GetType().IsGenericType:
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(Copy(item, map));
					return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute))) return value;
			object serialized = Activator.CreateInstance(type);
			CopyFields(type, value, serialized, map);
			return serialized;
		}
	}
}
