// Stand-in for the Unity engine, not the engine itself: the player loop, scenes, time, input,
// screen, application, PlayerPrefs and logging that the game's scripts call. The host program
// registers scenes, loads one, feeds input and steps frames through Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Object, float> doomed = new Dictionary<Object, float>(ReferenceEqualityComparer.Instance);
		static readonly HashSet<GameObject> seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> later = new List<Action>();
		static bool building;
		internal static string next;

		/// <summary>All that the engine and the game printed, line by line.</summary>
		public static readonly List<string> log = new List<string>();
		public static string scene { get; private set; }
		/// <summary>The live objects, active or not.</summary>
		public static IReadOnlyList<GameObject> all => objects;

		public static void Write(string line)
		{
			Console.WriteLine(line);
			log.Add(line);
		}

		/// <summary>Registers a scene: a builder that creates its objects.</summary>
		public static void Scene(string name, Action build) => scenes[name] = build;

		/// <summary>Takes an object and its children out of the live scene, to be instantiated later.</summary>
		public static void Prefab(GameObject g)
		{
			objects.Remove(g);
			g.prefab = true;
			foreach (Transform c in g.transform.children)
				Prefab(c.gameObject);
		}

		/// <summary>
		/// Swaps scenes now: the old objects are destroyed, the builder runs, then Awake runs on all,
		/// so that fields set by the builder are in place.
		/// </summary>
		public static void Load(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Write($"Level '{name}' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (!g.transform.parent)
					Kill(g);
			objects.Clear();
			doomed.Clear();
			seen.Clear();
			Physics.touching.Clear();
			GUI.drawn.Clear();
			scene = name;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			Write($"[scene] {name}");
			foreach (GameObject g in objects.ToArray())
				if (!g.transform.parent)
					Wake(g);
		}

		/// <summary>Runs an action at the start of the next frame, as a plugin's answer would come.</summary>
		public static void Later(Action action) => later.Add(action);

		/// <summary>One frame of 1/60 s.</summary>
		public static void Frame()
		{
			Action[] now = later.ToArray();
			later.Clear();
			foreach (Action a in now)
				a();
			Time.frameCount++;
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			Each("FixedUpdate");
			Physics.Simulate();
			Each("Update");
			foreach (MonoBehaviour m in Behaviours())
				foreach (Coroutine c in m.routines.ToArray())
					if (m.gameObject.activeInHierarchy && c.frame < Time.frameCount && Time.time + 1e-4f >= c.until)
						Step(m, c);
			Each("LateUpdate");
			foreach (GameObject g in objects.ToArray())
				if (g.alive && g.activeInHierarchy && g.renderer && seen.Add(g))
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
						if (Live(m))
							Send(m, "OnBecameVisible");
			GUI.drawn.Clear();
			Each("OnGUI");
			GUI.click = null;
			AudioSource.Heard();
			Input.touches = new Touch[0];
			foreach (var d in doomed.Where(d => d.Value <= Time.time + 1e-4f).ToArray())
			{
				doomed.Remove(d.Key);
				Kill(d.Key);
			}
			if (next != null)
			{
				string n = next;
				next = null;
				Load(n);
			}
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		internal static IEnumerable<MonoBehaviour> Behaviours() =>
			objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken && m.alive).ToArray();

		static bool Live(MonoBehaviour m) => m.alive && m.awoken && m.enabled && m.gameObject.activeInHierarchy;

		// Start runs on all new behaviours before any of them gets the call.
		static void Each(string method)
		{
			foreach (MonoBehaviour m in Behaviours())
				if (Live(m) && !m.started)
				{
					m.started = true;
					Send(m, "Start");
				}
			foreach (MonoBehaviour m in Behaviours())
				if (Live(m) && m.started)
					Send(m, method);
		}

		internal static void Send(MonoBehaviour m, string name, params object[] args)
		{
			if (!methods.TryGetValue((m.GetType(), name), out MethodInfo mi))
				methods[(m.GetType(), name)] = mi = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { mi?.Invoke(m, mi.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(m, name, e.InnerException); }
		}

		static void Report(MonoBehaviour m, string name, Exception e) =>
			Write($"[exception] {m.GetType().Name}.{name}: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");

		internal static void Step(MonoBehaviour m, Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					m.routines.Remove(c);
					return;
				}
			}
			catch (Exception e)
			{
				m.routines.Remove(c);
				Report(m, "coroutine", e);
				return;
			}
			c.frame = Time.frameCount;
			c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		/// <summary>Runs Awake on the object and its children once they are live and active.</summary>
		internal static void Wake(GameObject g)
		{
			if (building || g.prefab || !g.alive || !g.activeInHierarchy)
				return;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
				if (!m.awoken && m.alive)
				{
					m.awoken = true;
					Send(m, "Awake");
				}
			foreach (Transform c in g.transform.children.ToArray())
				Wake(c.gameObject);
		}

		// A later call does not push back an earlier one.
		internal static void Destroy(Object o, float t)
		{
			float at = Time.time + t;
			if (!doomed.TryGetValue(o, out float was) || at < was)
				doomed[o] = at;
		}

		static void Kill(Object o)
		{
			if (!o)
				return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToArray())
					Kill(c.gameObject);
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
					if (m.awoken && m.alive)
						Send(m, "OnDestroy");
				g.transform.parent = null;
				objects.Remove(g);
			}
			else if (o is MonoBehaviour m && m.awoken)
				Send(m, "OnDestroy");
			o.destroyed = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	/// <summary>Fed by the host: touches last one frame, the accelerometer until changed.</summary>
	public static class Input
	{
		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width => 1024;
		public static int height => 768;
		public static int sleepTimeout { get; set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		/// <summary>The swap happens at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.next = name;
		public static void OpenURL(string url) => Engine.Write("[open url] " + url);
	}

	/// <summary>Kept in memory, and saved to a file when the host names one.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string path;

		public static string file
		{
			set
			{
				path = value;
				prefs.Clear();
				if (File.Exists(value))
					foreach (string[] p in File.ReadAllLines(value).Select(l => l.Split('\t')))
						prefs[p[0]] = p[1] == "int" ? int.Parse(p[2]) : p[2];
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);

		public static void DeleteAll()
		{
			prefs.Clear();
			Save();
		}

		public static IEnumerable<string> Lines() => prefs.Select(p => $"{p.Key}\t{(p.Value is int ? "int" : "string")}\t{p.Value}");

		static void Set(string key, object value)
		{
			prefs[key] = value;
			Save();
		}

		static void Save()
		{
			if (path != null)
				File.WriteAllLines(path, Lines());
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Write(message?.ToString());
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
