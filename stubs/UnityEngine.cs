// Stand-in for the Unity engine: the members src/ calls, and what example/ and tests need to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}
	public struct Rect { public float height; }
	public enum KeyCode { Escape, LeftArrow, RightArrow }
	public enum SystemLanguage { English, Russian }

	public class Object {
		public static void DontDestroyOnLoad(GameObject target) { target.kept = true; }
	}

	public class GameObject : Object {
		public static List<GameObject> all = new List<GameObject>();
		public string name;
		public bool activeSelf = true;
		public bool kept;
		public List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<RectTransform>();
			all.Add(this);
		}
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets the flag, whereas Unity's SetActive also calls OnEnable or OnDisable on the
		/// object's behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Transform parent;
		public List<Transform> children = new List<Transform>();
		public Vector3 eulerAngles;
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// The old parent keeps this child in its list, whereas Unity's SetParent moves the child
		/// out of its old parent's children.
		/// </summary>
		public void SetParent(Transform target) { parent = target; target?.children.Add(this); }
	}
	public class RectTransform : Transform { public Rect rect; }

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// Returns nothing here, where Unity returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Player.Run(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Player.routines.RemoveAll(r => r.Contains(routine)); }
	}
	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation {
		public float progress;
		public bool isDone;
		internal string scene;
	}

	/// <summary>One frame: Awake and Start once a behaviour, Update, waiting coroutines, loads.</summary>
	public static class Player {
		public static float time;
		internal class Routine : Stack<IEnumerator> { public MonoBehaviour owner; public float until; }
		internal static List<Routine> routines = new List<Routine>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();

		public static void Frame() {
			Routine[] waiting = routines.ToArray();
			MonoBehaviour[] live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in live.Where(b => !b.started)) { Call(b, "Awake"); }
			foreach (MonoBehaviour b in live.Where(b => !b.started)) {
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) { b.StartCoroutine(routine); }
			}
			foreach (MonoBehaviour b in live) { Call(b, "Update"); }
			foreach (Routine r in waiting) { if (time >= r.until) { Step(r); } }
			foreach (AsyncOperation load in loads.ToArray()) {
				load.progress += 0.25f;
				if (load.progress < 1) { continue; }
				load.isDone = true;
				loads.Remove(load);
				GameObject.all.RemoveAll(g => !g.kept);
				routines.RemoveAll(r => !r.owner.gameObject.kept);
				SceneManagement.SceneManager.builders[load.scene]();
			}
			time += 1 / 60f;
		}

		/// <summary>For tests: no objects, coroutines, prefs or quit.</summary>
		public static void Reset() {
			GameObject.all.Clear();
			routines.Clear();
			Application.hasQuit = false;
			PlayerPrefs.prefs.Clear();
			File.Delete(PlayerPrefs.path);
		}

		static object Call(MonoBehaviour b, string name) {
			MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(b, null);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			Routine r = new Routine { owner = owner };
			r.Push(routine);
			routines.Add(r);
			Step(r);
		}

		// Runs to the next yield; a yielded IEnumerator runs nested until it ends.
		static void Step(Routine r) {
			while (r.Count > 0 && routines.Contains(r)) {
				IEnumerator e = r.Peek();
				if (!e.MoveNext()) { r.Pop(); continue; }
				if (e.Current is IEnumerator nested) { r.Push(nested); continue; }
				if (e.Current is WaitForSeconds wait) { r.until = time + wait.seconds; }
				return;
			}
			routines.Remove(r);
		}
	}

	public static class Input {
		public static HashSet<KeyCode> released = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static bool GetKey(KeyCode key) { return false; } // a phone has no arrow keys
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
	}

	public static class Application {
		public static bool hasQuit;
		public static SystemLanguage systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
		/// <summary>
		/// Only sets a flag and prints, whereas Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { hasQuit = true; Console.WriteLine("quit"); }
		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.txt";
		internal static Dictionary<string, string> prefs = File.Exists(path) ? File.ReadLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetString(string key, string value) {
			prefs[key] = value;
			// Writes the file on every set, while Unity writes prefs to disk on quit or on
			// PlayerPrefs.Save.
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Set by the host: what each scene holds.
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			AsyncOperation load = new AsyncOperation { scene = sceneName };
			Player.loads.Add(load);
			return load;
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Component { public float fillAmount; }
	public class Text : Component {
		public string text;
		public int fontSize;
	}
}
