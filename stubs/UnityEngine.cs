// Stand-in for the Unity engine (its 4.x API): not the engine, only the members the game calls, and
// the host's side (Engine) that the example needs to build a scene and run frames at a fixed step.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return this == (other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object FindObjectOfType(System.Type type)
		{
			foreach (GameObject g in Engine.Objects)
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c) && g.activeInHierarchy) return c;
			return null;
		}
	}

	/// <summary>The host: the scene's objects and the frame loop, in game time.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static bool Running;

		/// <summary>Ends the scene that ran before and starts a new launch: time from 0, saved preferences read.</summary>
		public static void Launch()
		{
			foreach (GameObject g in Objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Objects.Clear();
			Physics2D.contacts.Clear();
			Time.frameCount = 0;
			PlayerPrefs.Load();
			Running = true;
		}

		public static void Frame()
		{
			Time.frameCount++;
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject g in Objects.ToArray())
				foreach (Component c in g.components)
					if (c is MonoBehaviour b) all.Add(b);
			foreach (MonoBehaviour b in all)
				if (b.Live && !b.started)
				{
					b.started = true;
					b.Send("Start");
				}
			// No FixedUpdate message is sent, and physics steps once per frame; Unity runs
			// FixedUpdate and physics on their own fixed timestep.
			Physics2D.Step();
			foreach (MonoBehaviour b in all)
				if (b.Live) b.Send("Update");
			foreach (MonoBehaviour b in all)
				if (b.Live) b.Resume();
			Input.Clear();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes here; Unity also sends OnDisable or OnEnable to the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public bool CompareTag(string value) { return tag == value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				// Awake and OnEnable are sent even on an inactive object, unlike Unity, which
				// waits until the object is active.
				b.Send("Awake");
				b.Send("OnEnable");
			}
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T found) return found;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		internal void SendMessage(string message, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b) b.Send(message, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>No rotation and no scale: a child keeps its local position under its parent.</summary>
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void Translate(Vector3 translation) { localPosition += translation; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		class Routine
		{
			public IEnumerator steps;
			public string name;
			public int frame;
			public float wake;
		}

		internal bool started;
		readonly List<Routine> routines = new List<Routine>();

		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Calls the method of that name, private too, if the behaviour has one.</summary>
		internal void Send(string message, object value = null)
		{
			MethodInfo method = GetType().GetMethod(message, AnyMethod);
			if (method != null) method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		/// <summary>Runs the routine to its first yield at once.</summary>
		public void StartCoroutine(IEnumerator routine) { Run(routine, null); }

		public void StartCoroutine(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, AnyMethod);
			Run((IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.name == methodName); }

		void Run(IEnumerator steps, string name)
		{
			Routine r = new Routine { steps = steps, name = name };
			if (Step(r)) routines.Add(r);
		}

		bool Step(Routine r)
		{
			if (!r.steps.MoveNext()) return false;
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.frame = Time.frameCount;
			r.wake = Time.time + (wait == null ? 0 : wait.seconds);
			return true;
		}

		/// <summary>A yield resumes on a later frame, a WaitForSeconds once that much game time has passed.</summary>
		internal void Resume()
		{
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && Time.frameCount > r.frame && Time.time >= r.wake - 0.001f && !Step(r))
					routines.Remove(r);
		}
	}

	public static class Time
	{
		public static int frameCount;
		/// <summary>
		/// Fixed at 0.02 for every frame; in Unity deltaTime is the measured time of each frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time { get { return frameCount * deltaTime; } }
	}

	public enum KeyCode { None, Space, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Set by the host for one frame, cleared after it.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp;
		public static KeyCode key;
		public static Touch[] touches = new Touch[0];

		public static bool GetKeyDown(KeyCode value) { return key == value; }
		public static bool GetKey(KeyCode value) { return key == value; }
		/// <summary>
		/// The button number is ignored, so every button reads the same flag, unlike Unity, which
		/// tracks each button separately.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouseDown; }
		public static bool GetMouseButtonUp(int button) { return mouseUp; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void Clear()
		{
			mouseDown = mouseUp = false;
			key = KeyCode.None;
			touches = new Touch[0];
		}
	}

	/// <summary>Screen points are world points.</summary>
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	/// <summary>Kept in the file at FilePath: Save writes it, a launch reads it.</summary>
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.txt";
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(FilePath, lines);
		}

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] pair = line.Split('=');
				values[pair[0]] = int.Parse(pair[1]);
			}
		}
	}

	public static class Application
	{
		/// <summary>
		/// Only logs the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open " + url); }

		/// <summary>As the engine does on quitting, the preferences are saved.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.Running = false;
			Debug.Log("Quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}
}
