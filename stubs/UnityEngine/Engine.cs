// Stand-in for Unity's player loop (not Unity's API): the live scene, the name and tag indexes, Awake/Start,
// FixedUpdate, triggers, mouse events, Update, coroutines, OnGUI (twice a frame), end-of-frame destroys and level
// loads. `Host` is the small host API that the example and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		internal static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		public static event Action frameStart;
		public static int frameCount, levelLoadedFrame;
		public static bool quit;
		static readonly Queue<Action> posted = new Queue<Action>();

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		public static void RegisterResource(string name, Object asset) { resources[name] = asset; }
		public static GameObject Asset(string name)
		{
			GameObject g = new GameObject(name);
			g.isAssetRoot = true;
			return g;
		}
		public static void Post(Action a) { lock (posted) posted.Enqueue(a); }
		public static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour b in Engine.behaviours.ToArray())
				if (Engine.live(b) && b.isActiveAndEnabled) Engine.call(b, method, args);
		}

		// input for the next frame
		public static void Click(GameObject target) { Input.mousePosition = Engine.screenPoint(target); Input.clicked = true; }
		public static void PressKey(KeyCode k) { Input.keys.Add(k); }
		public static void Drag(GameObject dragged, GameObject dropTarget) { Engine.drags.Add(new KeyValuePair<GameObject, GameObject>(dragged, dropTarget)); }

		public static void Step(float dt = 0.02f) { Engine.frame(dt); }
		public static void Run()
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			double last = 0;
			while (!quit)
			{
				double now = clock.Elapsed.TotalSeconds;
				Engine.frame((float)Math.Min(now - last, 0.1));
				last = now;
				int rest = 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000);
				if (rest > 0) Thread.Sleep(rest);
			}
		}

		internal static void runPosted()
		{
			Action[] list;
			lock (posted) { list = posted.ToArray(); posted.Clear(); }
			if (frameStart != null) Engine.safe(frameStart);
			foreach (Action a in list) Engine.safe(a);
		}
	}

	static class Engine
	{
		static readonly HashSet<GameObject> all = new HashSet<GameObject>();
		static readonly Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
		static readonly Dictionary<string, List<GameObject>> byTag = new Dictionary<string, List<GameObject>>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<KeyValuePair<GameObject, GameObject>> drags = new List<KeyValuePair<GameObject, GameObject>>();
		static int building;
		static readonly List<Component> pendingAwake = new List<Component>();
		internal static bool inFrame;

		internal static bool live(Component c) { return !c.destroyed && !c.go.destroyed && !c.go.isAsset; }
		internal static IEnumerable<GameObject> sceneObjects() { return all.Where(g => !g.isAsset); }

		internal static void register(GameObject g) { all.Add(g); index(g); tagIndex(g); }
		internal static void index(GameObject g) { list(byName, g.name).Add(g); }
		internal static void unindex(GameObject g) { List<GameObject> l; if (byName.TryGetValue(g.name, out l)) l.Remove(g); }
		internal static void tagIndex(GameObject g) { list(byTag, g.tag).Add(g); }
		internal static void untag(GameObject g) { List<GameObject> l; if (byTag.TryGetValue(g.tag, out l)) l.Remove(g); }
		static List<GameObject> list(Dictionary<string, List<GameObject>> d, string k)
		{
			List<GameObject> l;
			if (!d.TryGetValue(k ?? "", out l)) d[k ?? ""] = l = new List<GameObject>();
			return l;
		}
		internal static GameObject find(string name)
		{
			List<GameObject> l;
			if (name == null || !byName.TryGetValue(name, out l)) return null;
			foreach (GameObject g in l) if (!g.isAsset && g.activeInHierarchy) return g;
			return null;
		}
		internal static IEnumerable<GameObject> withTag(string tag)
		{
			List<GameObject> l;
			// A tag with no objects gives an empty array in this stub, unlike Unity, which throws
			// for a tag that is not defined.
			if (!byTag.TryGetValue(tag, out l)) return new GameObject[0];
			return l.Where(g => !g.isAsset && g.activeInHierarchy).ToArray();
		}
		internal static Type findType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		// Awake: at once, or when the scene (or clone) being built is complete, or when first activated
		internal static void beginBuild() { building++; }
		internal static void endBuild()
		{
			if (--building > 0) return;
			Component[] list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Component c in list) awake(c);
		}
		internal static void added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (building > 0) pendingAwake.Add(c); else awake(c);
		}
		static void awake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || !live(b) || !b.go.activeInHierarchy) return;
			b.awoken = true;
			call(b, "Awake", null);
		}
		internal static void awakeHierarchy(GameObject g)
		{
			if (building > 0) return;
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>()) awake(b);
		}

		// messages
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo method(Type t, string name)
		{
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(t, out d)) methods[t] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			d[name] = m;
			return m;
		}
		internal static object call(MonoBehaviour b, string name, object[] args)
		{
			MethodInfo m = method(b.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] a = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				object v = args != null && i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
				if (v != null && !ps[i].ParameterType.IsInstanceOfType(v) && v is IConvertible) v = Convert.ChangeType(v, ps[i].ParameterType);
				a[i] = v;
			}
			try
			{
				object r = m.Invoke(b, a);
				if (r is IEnumerator) startCoroutine(b, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { report(e.InnerException); }
			return null;
		}
		internal static void send(GameObject g, string name, object[] args)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) if (!b.destroyed) call(b, name, args);
		}
		internal static void safe(Action a) { try { a(); } catch (Exception e) { report(e); } }
		static void report(Exception e) { Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		// destroying
		internal static void destroyLater(Object o, float t) { toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject)
			{
				GameObject g = (GameObject)o;
				foreach (Transform ch in g.transform.children.ToArray()) destroyNow(ch.gameObject);
				foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour) gone((MonoBehaviour)c); }
				g.destroyed = true;
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				all.Remove(g); unindex(g); untag(g);
			}
			else if (o is Component && !(o is Transform))
			{
				o.destroyed = true;
				((Component)o).go.components.Remove((Component)o);
				if (o is MonoBehaviour) gone((MonoBehaviour)o);
			}
			else if (!(o is Transform)) o.destroyed = true;
		}
		static void gone(MonoBehaviour b) { behaviours.Remove(b); stopCoroutines(b); }

		// coroutines
		class Routine
		{
			public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait; public float until; public Coroutine handle = new Coroutine();
		}
		static readonly List<Routine> routines = new List<Routine>();
		internal static Coroutine startCoroutine(MonoBehaviour b, IEnumerator e)
		{
			Routine r = new Routine { owner = b };
			r.stack.Push(e);
			step(r);
			if (!r.handle.done) routines.Add(r);
			return r.handle;
		}
		internal static void stopCoroutines(MonoBehaviour b)
		{
			foreach (Routine r in routines) if (r.owner == (object)b) r.handle.done = true;
		}
		static bool ready(Routine r, bool endOfFrame)
		{
			object w = r.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= r.until;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}
		static void step(Routine r)
		{
			while (!r.handle.done)
			{
				if (r.stack.Count == 0) { r.handle.done = true; return; }
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { report(e); r.handle.done = true; return; }
				if (!more) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
				r.wait = y;
				if (y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
		static void runRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.handle.done) continue;
				if (r.owner.destroyed || r.owner.go.destroyed || !r.owner.go.activeInHierarchy) { r.handle.done = true; continue; }
				if (ready(r, endOfFrame)) step(r);
			}
			routines.RemoveAll(r => r.handle.done);
		}

		// the frame
		internal static Vector3 screenPoint(GameObject g)
		{
			Camera c = Camera.main;
			return c == null ? Vector3.zero : c.WorldToScreenPoint(g.transform.position);
		}
		static MonoBehaviour[] active() { return behaviours.Where(b => live(b) && b.isActiveAndEnabled).ToArray(); }
		static void each(string message)
		{
			foreach (MonoBehaviour b in active()) if (b.started && live(b) && b.isActiveAndEnabled) call(b, message, null);
		}
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static Collider hovered;

		internal static void frame(float dt)
		{
			inFrame = true;
			Time.deltaTime = dt;
			Time.time += dt;
			Host.frameCount++;
			Host.runPosted();
			// Start, also for what a Start makes in this frame
			for (MonoBehaviour[] fresh = active().Where(b => !b.started).ToArray(); fresh.Length > 0; fresh = active().Where(b => !b.started).ToArray())
				foreach (MonoBehaviour b in fresh) if (!b.started && live(b) && b.isActiveAndEnabled) { b.started = true; call(b, "Start", null); }
			// Runs once per frame with the frame's delta time in this stub, unlike Unity, which
			// calls FixedUpdate zero or more times per frame on a fixed timestep.
			each("FixedUpdate");
			triggers();
			mouse();
			each("Update");
			foreach (Animator a in sceneObjects().ToArray().SelectMany(g => g.components).OfType<Animator>()) a.advance(dt);
			runRoutines(false);
			GUI.beginFrame();
			each("OnGUI");
			each("OnGUI");
			GUI.endFrame();
			runRoutines(true);
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
				if (d.Value <= Time.time) { toDestroy.Remove(d); destroyNow(d.Key); }
			Input.clear();
			inFrame = false;
			Application.loadPending();
		}

		/// <summary>
		/// Sends only OnTriggerEnter and needs no Rigidbody in this stub. Unity also sends
		/// OnTriggerStay and OnTriggerExit, and needs a Rigidbody on one of the colliders.
		/// </summary>
		static void triggers()
		{
			Collider[] cols = sceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in cols.Where(c => c.isTrigger))
				foreach (Collider o in cols)
					if (o != t && !o.isTrigger && t.overlaps(o)) now.Add(new KeyValuePair<Collider, Collider>(t, o));
			foreach (KeyValuePair<Collider, Collider> p in now)
				if (!touching.Contains(p) && live(p.Key) && live(p.Value))
				{
					send(p.Key.gameObject, "OnTriggerEnter", new object[] { p.Value });
					send(p.Value.gameObject, "OnTriggerEnter", new object[] { p.Key });
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void mouse()
		{
			RaycastHit hit;
			// Only OnMouseEnter, OnMouseExit and OnMouseDown are sent here. Unity also sends
			// OnMouseOver, OnMouseUp and OnMouseDrag.
			Collider over = Input.moved && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
			if (over != hovered)
			{
				if (hovered) send(hovered.gameObject, "OnMouseExit", null);
				hovered = over;
				if (over) send(over.gameObject, "OnMouseEnter", null);
			}
			if (Input.clicked && over) send(over.gameObject, "OnMouseDown", null);
			foreach (KeyValuePair<GameObject, GameObject> d in drags.ToArray())
			{
				if (!d.Key || !d.Value) continue;
				// In this stub a drag is one sequence run in a single frame: begin, drag, drop on
				// the nearest ancestor that has a drop handler, then end. Unity spreads a drag
				// over frames of real pointer movement.
				EventSystems.PointerEventData e = new EventSystems.PointerEventData(EventSystems.EventSystem.current) { pointerDrag = d.Key };
				e.position = screenPoint(d.Value);
				foreach (EventSystems.IBeginDragHandler h in d.Key.GetComponents<EventSystems.IBeginDragHandler>()) h.OnBeginDrag(e);
				foreach (EventSystems.IDragHandler h in d.Key.GetComponents<EventSystems.IDragHandler>()) h.OnDrag(e);
				for (Transform t = d.Value.transform; t != null; t = t.parent)
				{
					EventSystems.IDropHandler[] hs = t.GetComponents<EventSystems.IDropHandler>();
					foreach (EventSystems.IDropHandler h in hs) h.OnDrop(e);
					if (hs.Length > 0) break;
				}
				foreach (EventSystems.IEndDragHandler h in d.Key.GetComponents<EventSystems.IEndDragHandler>()) h.OnEndDrag(e);
			}
			drags.Clear();
		}

		internal static void loadScene(int index)
		{
			foreach (GameObject g in sceneObjects().Where(g => g.transform.parent == null && !g.keep).ToArray()) destroyNow(g);
			hovered = null;
			touching.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = Host.scenes[index].Key;
			beginBuild();
			try { Host.scenes[index].Value(); }
			finally { endBuild(); }
			Host.levelLoadedFrame = Host.frameCount;
		}
	}
}
