// Stand-in for the rest of UnityEngine that the scripts touch, headless: time, input, screen, scenes, the
// top-down camera, raycasts over box colliders, the Animator's states, renderers and sound that do nothing visible,
// PlayerPrefs in a file, WWW over HttpClient, and the text screen (Debug.Log, GUI.Label) on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime;
	}

	public enum KeyCode { None, Escape, P, UpArrow, DownArrow, LeftArrow, RightArrow }

	public static class Input
	{
		public static Vector3 mousePosition { get { return pos; } set { pos = value; moved = true; } }
		static Vector3 pos;
		internal static bool clicked, moved;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>
		/// Only the left button (0) can ever report a press in this stub, unlike Unity, which also
		/// reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && clicked; }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
		public static float GetAxis(string axis)
		{
			float v;
			if (axes.TryGetValue(axis, out v)) return v;
			// Gives the raw -1, 0 or 1 at once, where Unity's default keyboard axes ramp toward
			// the target over time.
			if (axis == "Horizontal") return (keys.Contains(KeyCode.RightArrow) ? 1 : 0) - (keys.Contains(KeyCode.LeftArrow) ? 1 : 0);
			if (axis == "Vertical") return (keys.Contains(KeyCode.UpArrow) ? 1 : 0) - (keys.Contains(KeyCode.DownArrow) ? 1 : 0);
			return 0;
		}
		internal static void clear() { clicked = false; keys.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";
		static int pending = -1;
		public static void LoadLevel(int index)
		{
			if (Engine.inFrame) pending = index; else Engine.loadScene(index);
		}
		public static void LoadLevel(string name) { LoadLevel(Host.scenes.First(s => s.Value.Key == name).Key); }
		internal static void loadPending() { int p = pending; pending = -1; if (p >= 0) Engine.loadScene(p); }
		public static void Quit() { Debug.Log("Application.Quit"); Host.quit = true; }
		/// <summary>
		/// Only logs the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
	public static class QualitySettings { public static QualityLevel currentLevel = QualityLevel.Good; }
	public static class AudioListener { public static float volume = 1; }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Resources
	{
		public static Object Load(string path) { Object o; return Host.resources.TryGetValue(path, out o) ? o : null; }
	}

	public static class PlayerPrefs
	{
		// kept in a small file (PLAYERPREFS_FILE, default ./playerprefs.txt), one key=value a line
		static string file { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }
		static Dictionary<string, string> read()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file)) { int i = line.IndexOf('='); if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1); }
			return d;
		}
		public static int GetInt(string key) { string v; int r; return read().TryGetValue(key, out v) && int.TryParse(v, out r) ? r : 0; }
		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> d = read();
			string v;
			if (d.TryGetValue(key, out v) && v == value.ToString()) return;
			d[key] = value.ToString();
			File.WriteAllLines(file, d.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "";
		public string error;
		volatile bool done;
		public bool isDone { get { return done; } }
		public WWW(string url)
		{
			client.GetStringAsync(url).ContinueWith(t =>
			{
				if (t.IsCompletedSuccessfully) text = t.Result.Trim(); else error = t.IsCanceled ? "timed out" : t.Exception.GetBaseException().Message;
				done = true;
			});
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public class WaitForEndOfFrame : YieldInstruction { }

	// assets that are only referenced: blank placeholders
	public class Sprite : Object { public Texture texture; }
	public class Texture : Object { }
	public class AudioClip : Object { }
	public class Material : Object
	{
		public Color color = Color.white;
		/// <summary>
		/// Both setters ignore their arguments in this stub, unlike Unity, which stores the value
		/// on the material.
		/// </summary>
		public void SetTexture(string name, Texture t) { }
		public void SetFloat(string name, float v) { }
	}

	public class GUIStyleState { public Color textColor; }
	public class GUIStyle { public bool wordWrap; public GUIStyleState normal = new GUIStyleState(); }
	public class GUISkin { public GUIStyle button = new GUIStyle(); }
	public static class GUI
	{
		public static bool enabled = true;
		public static GUISkin skin = new GUISkin();
		static HashSet<string> shown = new HashSet<string>(), showing = new HashSet<string>();
		public static void Label(Rect r, string text) { Label(r, text, null); }
		public static void Label(Rect r, string text, GUIStyle style)
		{
			if (showing.Add(text) && !shown.Contains(text)) Console.WriteLine(text);
		}
		internal static void beginFrame() { showing = new HashSet<string>(); }
		internal static void endFrame() { shown = showing; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class Light : Behaviour { }
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip c) { }
		public void Play() { }
		public void Stop() { }
	}
	public class Animation : Behaviour { public void Play() { } }
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public void Play() { }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime;
		public bool IsName(string name) { return state == name; }
	}
	public class Animator : Behaviour
	{
		// a current state: "idle", or the state a trigger or Play entered, which runs for one second
		public string state = "idle";
		public float stateTime;
		public Dictionary<string, int> integers = new Dictionary<string, int>();
		/// <summary>
		/// Enters the trigger's name directly as the state, unlike Unity, where a trigger only sets
		/// a parameter that the controller's transitions consume.
		/// </summary>
		public void SetTrigger(string name) { state = name; stateTime = 0; }
		public void Play(string name, int layer, float normalizedTime) { state = name; stateTime = normalizedTime; }
		public void SetInteger(string name, int value) { integers[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state, normalizedTime = stateTime }; }
		internal void advance(float dt)
		{
			if (!enabled || state == "idle") return;
			stateTime += dt;
			if (stateTime >= 1) { state = "idle"; stateTime = 0; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Non-box colliders report no bounds, so they never overlap anything and are never hit by
		/// a raycast, unlike Unity's other collider shapes.
		/// </summary>
		internal virtual bool bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
		internal bool overlaps(Collider o)
		{
			Vector3 a0, a1, b0, b1;
			if (!bounds(out a0, out a1) || !o.bounds(out b0, out b1)) return false;
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.position + center, h = Vector3.Scale(size, transform.lossyScale) / 2;
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			min = c - h; max = c + h;
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
	public static class Physics
	{
		// a straight-down ray hits the highest enabled, non-trigger box under it
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.NegativeInfinity;
			foreach (Collider c in Engine.sceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().ToArray())
			{
				Vector3 min, max;
				if (!c.enabled || c.isTrigger || !c.bounds(out min, out max)) continue;
				if (ray.origin.x < min.x || ray.origin.x > max.x || ray.origin.z < min.z || ray.origin.z > max.z || max.y <= best) continue;
				best = max.y;
				hit.collider = c;
				hit.point = new Vector3(ray.origin.x, max.y, ray.origin.z);
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		// plain top-down projection: the screen's centre is under the camera, 40 pixels a world unit
		public float depth;
		const float scale = 40;
		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.z - c.z) * scale + Screen.height / 2f, c.y - p.y);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3((s.x - Screen.width / 2f) / scale + c.x, c.y - s.z, (s.y - Screen.height / 2f) / scale + c.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(s.x, s.y, 0));
			return new Ray(p, Vector3.down);
		}
	}

	public class CanvasGroup : Component { public bool blocksRaycasts = true; }
}
