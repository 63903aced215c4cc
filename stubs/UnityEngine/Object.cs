// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// fake null for destroyed objects, Find by name and tag over the live scene, Instantiate that clones a whole
// hierarchy like Unity (public fields copied, lists copied, references into the clone remapped), assets outside the
// scene, Destroy at the end of the frame. Headless: nothing is drawn.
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
		string objName = "";
		public string name { get { return getName(); } set { setName(value); } }
		internal virtual string getName() { return objName; }
		internal virtual void setName(string n) { objName = n; }

		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (!alive(a) || !alive(b)) return !alive(a) && !alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// This stub gives just the name; Unity's ToString appends the type in parentheses, as in
		/// "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.copy(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone.copy(original, position, rotation);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			T c = Instantiate(original);
			GameObject g = Clone.goOf(c);
			if (g != null) g.transform.SetParent(parent, false);
			return c;
		}

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t)
		{
			if (!alive(o)) return;
			Engine.destroyLater(o, t);
		}
		public static void DestroyImmediate(Object o) { if (alive(o)) Engine.destroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = Clone.goOf(o);
			// This stub keeps the object's root even when the object is a child; Unity keeps only
			// root GameObjects, or components on them, and warns for any other.
			if (g != null) g.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isAssetRoot, keep;
		bool active = true;
		string goTag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool rect)
		{
			base.setName(name);
			transform = rect ? new RectTransform() : new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.register(this);
		}
		internal override string getName() { return base.getName(); }
		internal override void setName(string n) { Engine.unindex(this); base.setName(n); Engine.index(this); }

		/// <summary>
		/// This stub takes any string as a tag, and null gives Untagged; Unity throws for a tag
		/// that is not defined in its tag list.
		/// </summary>
		public string tag { get { return goTag; } set { Engine.untag(this); goTag = value ?? "Untagged"; Engine.tagIndex(this); } }
		public bool isAsset { get { return transform.root.gameObject.isAssetRoot; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool GetActive() { return active; }
		public void SetActive(bool value)
		{
			active = value;
			if (value && activeInHierarchy && !isAsset) Engine.awakeHierarchy(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string typeName)
		{
			Type t = Engine.findType(typeName);
			return t == null ? null : AddComponent(t);
		}
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			Engine.added(c);
			return c;
		}
		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string method) { SendMessage(method, null); }
		public void SendMessage(string method, object value) { Engine.send(this, method, value == null ? new object[0] : new[] { value }); }

		public static GameObject Find(string name) { return Engine.find(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.withTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.withTag(tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string getName() { return go.name; }
		internal override void setName(string n) { go.name = n; }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>()
		{
			foreach (Component c in go.components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}
		public T[] GetComponents<T>() { return go.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			collect(transform, list, includeInactive, true);
			return list.ToArray();
		}
		static void collect<T>(Transform t, List<T> list, bool inactive, bool top)
		{
			if (!inactive && !top && !t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform ch in t.children.ToArray()) collect(ch, list, inactive, false);
		}
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
	}

	public class Coroutine
	{
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	// Instantiate's copy of a hierarchy (or of a single non-GameObject asset, which is returned as it is)
	static class Clone
	{
		internal static GameObject goOf(Object o)
		{
			if (o is GameObject) return (GameObject)o;
			if (o is Component) return ((Component)o).gameObject;
			return null;
		}

		internal static Object copy(Object original, Vector3? pos, Quaternion? rot)
		{
			GameObject src = goOf(original);
			if (src == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Engine.beginBuild();
			GameObject root;
			try
			{
				root = copyTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				root.transform.localScale = src.transform.localScale;
				if (pos.HasValue) root.transform.position = pos.Value;
				if (rot.HasValue) root.transform.rotation = rot.Value;
				root.name = src.name + "(Clone)";
			}
			finally { Engine.endBuild(); }
			return map[original];
		}

		static GameObject copyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, src.transform is RectTransform);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			if (!src.activeSelf) g.SetActive(false);
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				Engine.added(n);
			}
			foreach (Transform ch in src.transform.children) copyTree(ch.gameObject, g.transform, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] fields(Type t)
		{
			FieldInfo[] f;
			if (fieldCache.TryGetValue(t, out f)) return f;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
			{
				bool kEngine = k.Namespace != null && k.Namespace.StartsWith("UnityEngine");
				// For user types only public fields are copied, so private fields marked
				// [SerializeField], which Unity copies into a clone, keep their defaults here.
				foreach (FieldInfo fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (k == typeof(MonoBehaviour)) continue;
					// Unity serializes public fields; the stand-in's own types keep all their state
					if (fi.IsPublic || kEngine) list.Add(fi);
				}
			}
			fieldCache[t] = f = list.ToArray();
			return f;
		}

		static void copyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo fi in fields(from.GetType())) fi.SetValue(to, value(fi.GetValue(from), map));
		}

		static object value(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : v; }
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(value(a.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(value(e, map));
				return n;
			}
			// Here the original and the clone share any other object by reference, such as an
			// instance of a [Serializable] class; Unity gives the clone its own copy.
			return v;
		}
	}
}
