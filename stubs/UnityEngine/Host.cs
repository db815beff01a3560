// Stand-in for the Unity player loop: the host's part (frames, scene builders, input, the GUI record) and Unity's statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Drives the engine stand-in: what the Unity player would do, called by the example or a test.</summary>
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLevel;

		/// <summary>The calls of the last OnGUI pass: what the screen shows.</summary>
		public static List<GUIRecord> GUIRecord { get { return GUI.lastRecord; } }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Clears the whole scene and the engine's state between tests.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			pendingLevel = null;
			Time.timeScale = 1f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
			Application.loadedLevelName = "";
			Application.openedURLs.Clear();
			Application.isEditor = false;
			Screen.width = 1024;
			Screen.height = 768;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			GUI.lastRecord.Clear();
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Frame(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Input.BeginFrame();

			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && Runs(b))
				{
					b.started = true;
					Messages.Send(b, "Start", null, false);
				}
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Messages.Send(b, "Update", null, false);
			foreach (MonoBehaviour b in Behaviours()) RunCoroutines(b);
			foreach (GameObject go in AllObjects())
			{
				Rigidbody body = go.rigidbody;
				if (go.active && body != null && !body.isKinematic) body.Simulate(Time.deltaTime);
				foreach (AudioSource source in go.GetComponents<AudioSource>()) source.Advance();
			}
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Messages.Send(b, "LateUpdate", null, false);
			GUI.BeginPass();
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Messages.Send(b, "OnGUI", null, false);
			GUI.EndPass();
			Input.EndFrame();
			EndOfFrame();
		}

		/// <summary>Runs frames of dt seconds until the given time has passed.</summary>
		public static void Run(float seconds, float dt)
		{
			for (float t = 0; t < seconds - 1e-6f; t += dt) Frame(dt);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
		}
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.active && b.awoken; }

		static void RunCoroutines(MonoBehaviour b)
		{
			if (b.destroyed || !b.gameObject.active) return;
			foreach (Coroutine co in b.coroutines.ToList())
			{
				if (co.done) continue;
				object w = co.waitingOn;
				if (w is WaitForSeconds && Time.time < co.waitUntil) continue;
				if (w is Coroutine && !((Coroutine)w).done) continue;
				Step(co);
			}
			b.coroutines.RemoveAll(c => c.done);
		}

		internal static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				if (co.owner.destroyed) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WWW) continue;
				co.waitingOn = y;
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		static void EndOfFrame()
		{
			foreach (var p in pendingDestroys.ToList())
				if (p.Key <= Time.time + 1e-6f)
				{
					pendingDestroys.Remove(p);
					DestroyNow(p.Value);
				}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in AllObjects().Where(g => !g.keepOnLoad && g.transform.parent == null).ToList()) DestroyNow(go);
				Application.loadedLevelName = name;
				Build(name);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyNow(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			Component comp = (Component)obj;
			if (comp is MonoBehaviour && ((MonoBehaviour)comp).awoken) Messages.Send(comp, "OnDestroy", null, false);
			if (comp is MonoBehaviour) ((MonoBehaviour)comp).StopAllCoroutines();
			comp.destroyed = true;
		}

		internal static void LoadLevel(string name) { pendingLevel = name; }
		internal static void Build(string name)
		{
			Action builder;
			if (scenes.TryGetValue(name, out builder)) builder();
		}

		// Instantiate: copies a GameObject with its children and components, references inside the copy pointing at the copy.
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = Shell(original, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetFlag(true);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			copy.Activate();
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Value is GameObject && !ReferenceEquals(pair.Value, copy)) ((GameObject)pair.Value).Activate();
			return copy;
		}

		static GameObject Shell(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name + (original.transform.parent == null ? "(Clone)" : ""));
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.layer = original.layer;
			copy.tag = original.tag;
			copy.SetFlag(false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component nc = (Component)Activator.CreateInstance(c.GetType());
					nc.Attach(copy);
					copy.components.Add(nc);
					map[c] = nc;
				}
			foreach (Transform child in original.transform.children)
			{
				GameObject cc = Shell(child.gameObject, map);
				Vector3 lp = cc.transform.localPosition;
				Quaternion lr = cc.transform.localRotation;
				Vector3 ls = cc.transform.localScale;
				cc.transform.parent = copy.transform;
				cc.transform.localPosition = lp;
				cc.transform.localRotation = lr;
				cc.transform.localScale = ls;
				cc.SetFlag(child.gameObject.active);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(MonoBehaviour) || f.IsInitOnly && f.FieldType == typeof(List<Coroutine>)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)value) list.Add(Remap(o, map));
				return list;
			}
			if (value is Material) return new Material((Material)value);
			return value;
		}

		// Input state set by the host for the frames that follow.
		public static void SetMouse(Vector3 position, bool buttonDown)
		{
			Input.mousePosition = position;
			Input.nextMouse = buttonDown;
		}
		/// <summary>Sets the mouse over a point given in GUI coordinates (top-left origin).</summary>
		public static void SetMouseGUI(float x, float y, bool buttonDown)
		{
			SetMouse(new Vector3(x, Screen.height - y, 0), buttonDown);
		}
		public static void SetTouches(params Touch[] touches) { Input.touches = touches.ToList(); }
		public static void SetKey(KeyCode key, bool down)
		{
			if (!down) Input.keys.Remove(key);
			else if (Input.keys.Add(key)) Input.keysDown.Add(key); // a press starts
		}

		/// <summary>Presses and releases the mouse at a GUI point over two frames, as a tap on a GUI button.</summary>
		public static void Click(float x, float y, float dt)
		{
			SetMouseGUI(x, y, true);
			Frame(dt);
			SetMouseGUI(x, y, false);
			Frame(dt);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// realtimeSinceStartup advances only by the dt given to Host.Frame, not by wall-clock time
		/// as in Unity, so a frame of 0.5 seconds adds exactly 0.5 however long it takes to run.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		public static bool isEditor;
		public static string loadedLevelName = "";
		public static readonly List<string> openedURLs = new List<string>();
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void LoadLevelAdditive(string name) { Host.Build(name); }
		/// <summary>
		/// OpenURL only appends the URL to openedURLs and opens nothing, unlike Unity, which hands
		/// the URL to the system's browser or URL handler.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in this dictionary, so they last while the process runs and are lost at
		/// exit, and Host.Reset clears them through DeleteAll, unlike Unity, which saves them to
		/// disk across runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Debug
	{
		public static bool quiet;
		public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
		/// <summary>
		/// LogError writes the message the same way as Log and is silenced by quiet, whereas Unity
		/// records it as an error entry.
		/// </summary>
		public static void LogError(object message) { Log(message); }
		/// <summary>
		/// The DrawRay and DrawLine overloads have empty bodies and draw nothing, unlike Unity,
		/// which draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// deviceModel is a fixed string here, not the model of the running device that Unity
		/// reports.
		/// </summary>
		public static string deviceModel = "Stand-in device";
	}

	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen }
	public static class iPhoneSettings
	{
		/// <summary>
		/// generation stays Unknown unless a caller sets it, unlike Unity, which reports the
		/// generation of the iOS device it runs on.
		/// </summary>
		public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
		public Touch(Vector2 position, TouchPhase phase) : this() { this.position = position; this.phase = phase; }
	}

	/// <summary>
	/// KeyCode has only these members, numbered from 0 upward, unlike Unity's enum, which lists
	/// many more keys with other values (Space is 32 there), so casting a key to or from int gives
	/// different numbers.
	/// </summary>
	public enum KeyCode { None, Escape, Space, Return, Backspace, Tab, Mouse0, Mouse1, LeftArrow, RightArrow, UpArrow, DownArrow }

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool nextMouse, mouse, mouseDown, mouseUp;
		internal static List<Touch> touches = new List<Touch>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			nextMouse = mouse = mouseDown = mouseUp = false;
			touches.Clear();
			keys.Clear();
			keysDown.Clear();
		}
		internal static void BeginFrame()
		{
			mouseDown = nextMouse && !mouse;
			mouseUp = !nextMouse && mouse;
			mouse = nextMouse;
		}
		internal static void EndFrame()
		{
			mouseDown = mouseUp = false;
			keysDown.Clear();
			// a touch that began or ended lasts one frame in that phase
			for (int i = touches.Count - 1; i >= 0; i--)
			{
				Touch t = touches[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touches.RemoveAt(i);
				else if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[i] = t; }
			}
		}

		/// <summary>
		/// Only button 0 is tracked, so GetMouseButton, GetMouseButtonDown and GetMouseButtonUp
		/// always give false for buttons 1 and 2, which Unity reports from the right and middle
		/// mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
