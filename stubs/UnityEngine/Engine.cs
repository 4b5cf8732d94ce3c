// Stand-in for Unity's engine: the frame loop, scaled time, input, scene loading, PlayerPrefs and
// the log. Engine is the host's side of it: the host sets sceneLoader and runs the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>Builds the named scene's objects; called by a LoadLevel at the end of its frame.</summary>
		public static Action<string> sceneLoader;
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Timer> timers = new List<Timer>();
		internal static string pendingLevel;
		static double time;

		internal class Timer {
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float rate;
			public Action action;
		}

		/// <summary>One frame of 0.01 s: input, Awake and Start of new behaviours, Update, then what falls due and a pending load.</summary>
		public static void Frame () {
			Input.Next();
			AwakeNew();
			Each("Start", b => b.awoken && !b.started && (b.started = true));
			Each("Update", b => b.started);
			time += 0.01 * Time.timeScale;
			// Only what is due now runs; what it schedules waits for a later frame.
			foreach (Timer timer in timers.Where(t => t.due <= time + 1e-5).OrderBy(t => t.due).ToList()) {
				if (!timers.Remove(timer))
					continue;
				if (timer.rate > 0) {
					timer.due += timer.rate;
					timers.Add(timer);
				}
				timer.action();
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject o in objects.Where(o => !Kept(o)).ToList())
					Remove(o);
				sceneLoader(level);
				Application.loadedLevelName = level;
				AwakeNew();
			}
		}

		public static void Run (float seconds) {
			for (int frames = (int) Math.Round(seconds / 0.01); frames > 0; frames--)
				Frame();
		}

		/// <summary>Empties everything, for a new start.</summary>
		public static void Reset () {
			objects.Clear();
			timers.Clear();
			Input.queued.Clear();
			Input.Next();
			time = 0;
			Time.timeScale = 1;
			pendingLevel = null;
			sceneLoader = null;
			Application.loadedLevelName = Application.openedURL = null;
			Application.quit = false;
			PlayerPrefs.UseFile(null);
		}

		/// <summary>The components of that type on objects active in hierarchy.</summary>
		public static IEnumerable<Component> Active (Type type) {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);
		}

		internal static IEnumerable<GameObject> Children (GameObject parent) {
			return objects.Where(o => o.transform.parent == parent.transform).ToList();
		}

		static bool Kept (GameObject o) {
			return o.kept || o.transform.parent != null && Kept(o.transform.parent.gameObject);
		}

		static void AwakeNew () {
			Each("Awake", b => !b.awoken && (b.awoken = true));
		}

		/// <summary>Calls the method on each behaviour whose object is active in hierarchy and that want lets through.</summary>
		static void Each (string method, Func<MonoBehaviour, bool> want) {
			foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy && want(behaviour))
					Call(behaviour, method, new object[0]);
		}

		/// <summary>Calls a method by name, as Unity does; one that returns IEnumerator is started as a coroutine.</summary>
		internal static void Call (MonoBehaviour behaviour, string method, object[] args) {
			MethodInfo info = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
			object result = info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (result is System.Collections.IEnumerator routine)
				behaviour.StartCoroutine(routine);
		}

		internal static void Schedule (MonoBehaviour owner, string method, float delay, float rate, Action action) {
			timers.Add(new Timer { owner = owner, method = method, due = time + delay, rate = rate, action = action });
		}

		internal static void Remove (Object obj) {
			obj.destroyed = true;
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
			} else if (objects.Remove((GameObject) obj)) {
				((GameObject) obj).components.ForEach(c => c.destroyed = true);
				foreach (GameObject child in Children((GameObject) obj))
					Remove(child);
			}
			timers.RemoveAll(t => t.owner != null && t.owner.destroyed);
		}
	}

	public static class Time {
		/// <summary>1 at start; 0 freezes scaled time, so invokes, coroutines and delayed destroys wait.</summary>
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Vector3 mousePosition;
		internal static Queue<object> queued = new Queue<object>();
		static object current;

		/// <summary>Queues a tap at a screen point for the next frame that has no other input.</summary>
		public static void Tap (float x, float y) {
			queued.Enqueue(new Vector3(x, y, 0));
		}

		public static void Press (KeyCode key) {
			queued.Enqueue(key);
		}

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && current is Vector3;
		}

		public static bool GetKeyDown (KeyCode key) {
			return current is KeyCode pressed && pressed == key;
		}

		/// <summary>Delivers one queued tap or key to this frame, or none.</summary>
		internal static void Next () {
			current = queued.Count > 0 ? queued.Dequeue() : null;
			if (current is Vector3 point)
				mousePosition = point;
		}
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>The last URL opened, and whether the game quit: what a player would see happen.</summary>
		public static string openedURL;
		public static bool quit;

		public static void LoadLevel (string name) {
			Engine.pendingLevel = name;
		}

		public static void OpenURL (string url) {
			Debug.Log("open URL " + url);
			openedURL = url;
		}

		public static void Quit () {
			Debug.Log("quit");
			quit = true;
		}
	}

	/// <summary>Kept across scene loads; with a file, loaded from its key=value lines and written back on every Set.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static void UseFile (string path) {
			values.Clear();
			file = path;
			if (path != null && File.Exists(path))
				foreach (string line in File.ReadAllLines(path)) {
					int split = line.IndexOf('=');
					if (split > 0)
						values[line.Substring(0, split)] = line.Substring(split + 1);
				}
		}

		public static int GetInt (string key) {
			return int.TryParse(GetString(key), out int value) ? value : 0;
		}

		public static void SetInt (string key, int value) {
			SetString(key, value.ToString());
		}

		public static string GetString (string key) {
			return values.TryGetValue(key, out string value) ? value : "";
		}

		public static void SetString (string key, string value) {
			values[key] = value;
			if (file != null)
				File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}
}
