// Stand-in for the Unity engine, which is not here: only the members that src/ calls, doing the
// engine's part in plain C#. Engine is the player loop that the example host drives: the build
// order, the loaded scene's objects, scaled time, the messages sent by name and what falls due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class SerializeField : Attribute {}
	public class HideInInspector : Attribute {}
	public enum KeyCode { Escape }

	public class Object {
		public string name;
		bool destroyed;
		static bool Alive (Object o) { return !(o is null) && !o.destroyed; }
		public static implicit operator bool (Object o) { return Alive (o); }
		// A destroyed object compares equal to null, as in the engine.
		public static bool operator == (Object a, Object b) { return ReferenceEquals (a, b) || !Alive (a) && !Alive (b) && (a is null || b is null); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static void Destroy (Object obj, float t = 0) { Engine.destroys.Add ((obj, Engine.time + t)); }
		public static void DestroyObject (Object obj) { Destroy (obj); }
		internal virtual void Erase () { destroyed = true; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new ();
		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			transform = AddComponent<Transform> ();
			if (parent) {
				transform.parent = parent.transform;
				parent.transform.children.Add (transform);
			}
			Engine.objects.Add (this);
		}
		public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T AddComponent<T> () where T : Component, new () {
			var c = new T { gameObject = this, name = name };
			components.Add (c);
			return c;
		}
		internal override void Erase () {
			base.Erase ();
			foreach (var c in components) c.Erase ();
			foreach (var t in transform.children) t.gameObject.Erase ();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component {
		public Vector3 position;
		Vector3 angles;
		public Transform parent;
		internal readonly List<Transform> children = new ();
		static float Wrap (float a) { return (a % 360 + 360) % 360; }
		public Vector3 eulerAngles {
			get { return angles; }
			set { angles = new Vector3 (Wrap (value.x), Wrap (value.y), Wrap (value.z)); }
		}
		public void Rotate (Vector3 by) { eulerAngles = angles + by; }
		public void LookAt (Transform target) {
			var d = target.position - position;
			eulerAngles = new Vector3 (-MathF.Atan2 (d.y, MathF.Sqrt (d.x * d.x + d.z * d.z)), MathF.Atan2 (d.x, d.z), 0) * (180 / MathF.PI);
		}
		public void DetachChildren () {
			foreach (var c in children) c.parent = null;
			children.Clear ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
		public void Invoke (string methodName, float time) { Engine.invokes.Add ((this, methodName, Engine.time + time)); }
		/// <summary>
		/// A coroutine that yields anything but WaitForSeconds is due at once, so if started before
		/// this frame's coroutine pass it resumes in the same frame. Unity's yield return null
		/// waits for the next frame.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) { Engine.Resume (this, routine); }
		internal void Send (string message, params object[] args) {
			GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Collider : Component {}
	public class Collision { public GameObject gameObject; }
	public class AudioSource : Component {
		/// <summary>
		/// Prints the component's name instead of playing audio.
		/// </summary>
		public void Play () { Console.WriteLine ("sound: " + name); }
	}

	public static class Time {
		public static float timeScale = 1, deltaTime;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Input {
		public static bool GetKeyDown (KeyCode key) { return Engine.keys.Contains (key); }
	}

	public static class Application {
		public static int loadedLevel { get { return Engine.level; } }
		public static void LoadLevel (int index) { Engine.pending = index; }
		/// <summary>
		/// An unknown name gives index -1, so this stub throws when the load runs. Unity instead
		/// logs an error and loads nothing.
		/// </summary>
		public static void LoadLevel (string name) { LoadLevel (Engine.scenes.FindIndex (s => s.name == name)); }
		public static void Quit () { Engine.quit = true; }
		public static void OpenURL (string url) { Console.WriteLine ("open: " + url); }
	}

	/// <summary>Saved as key, tab, value lines in PlayerPrefs.txt in the working directory.</summary>
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static readonly Dictionary<string, string> prefs = File.Exists (FileName) ? File.ReadLines (FileName).Select (l => l.Split ('\t')).ToDictionary (p => p[0], p => p[1]) : new ();
		public static int GetInt (string key) {
			int.TryParse (prefs.GetValueOrDefault (key), out var value);
			return value;
		}
		public static float GetFloat (string key) {
			float.TryParse (prefs.GetValueOrDefault (key), NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
			return value;
		}
		public static void SetInt (string key, int value) { Set (key, value.ToString ()); }
		public static void SetFloat (string key, float value) { Set (key, value.ToString (CultureInfo.InvariantCulture)); }
		public static void DeleteAll () {
			prefs.Clear ();
			Set (null, null);
		}
		static void Set (string key, string value) {
			if (key != null) prefs[key] = value;
			File.WriteAllLines (FileName, prefs.Select (p => p.Key + "\t" + p.Value));
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return a + b * -1; }
		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }
		public override string ToString () { return FormattableString.Invariant ($"({x:0.##;-0.##;0}, {y:0.##;-0.##;0}, {z:0.##;-0.##;0})"); }
	}

	public struct Quaternion {
		float x, y, z;
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { x = x, y = y, z = z }; }
		// Turns v by z degrees about the forward axis, then x about the right axis, then y about the up axis.
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var (s, c) = MathF.SinCos (q.z * MathF.PI / 180);
			v = new Vector3 (v.x * c - v.y * s, v.x * s + v.y * c, v.z);
			(s, c) = MathF.SinCos (q.x * MathF.PI / 180);
			v = new Vector3 (v.x, v.y * c - v.z * s, v.y * s + v.z * c);
			(s, c) = MathF.SinCos (q.y * MathF.PI / 180);
			return new Vector3 (v.x * c + v.z * s, v.y, v.z * c - v.x * s);
		}
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0, 1); }
		public static float LerpAngle (float a, float b, float t) { return Lerp (a, a + ((b - a) % 360 + 540) % 360 - 180, t); }
	}

	public static class Engine {
		public static readonly List<(string name, Action build)> scenes = new ();
		public static readonly List<GameObject> objects = new ();
		public static readonly List<(GameObject body, Collider other)> contacts = new ();
		public static readonly HashSet<KeyCode> keys = new ();
		public static int level;
		public static bool quit;
		internal static int? pending;
		internal static double time, physics;
		internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new ();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> routines = new ();
		internal static readonly List<(Object obj, double due)> destroys = new ();

		public static MonoBehaviour[] Live () {
			return objects.Where (o => o && o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
		}

		public static void Send (GameObject target, string message, object arg) {
			foreach (var b in target.components.OfType<MonoBehaviour> ().ToArray ()) b.Send (message, arg);
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) routines.Add ((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		// A load asked for during a frame or a command replaces the scene at its end.
		public static void Load () {
			if (pending is int index) {
				pending = null;
				foreach (var o in objects) o.Erase ();
				objects.Clear ();
				contacts.Clear ();
				invokes.Clear ();
				routines.Clear ();
				destroys.Clear ();
				level = index;
				scenes[index].build ();
			}
		}

		static bool Due (double due) { return due <= time + 1e-9; }

		/// <summary>One frame of 0.02 s, with a physics step for each 0.02 s of scaled time.</summary>
		public static void Frame () {
			Load ();
			var step = 0.02 * Time.timeScale;
			Time.deltaTime = (float)step;
			time += step;
			for (var more = true; more;) {
				more = false;
				// Awake waits for the start of a frame here, where Unity calls it as soon as an
				// active object gets the component or an object is first shown.
				foreach (var b in Live ()) if (!b.awoken) { more = b.awoken = true; b.Send ("Awake"); }
				foreach (var b in Live ()) if (!b.started) { more = b.started = true; b.Send ("Start"); }
			}
			for (physics += step; physics >= 0.02 - 1e-9; physics -= 0.02) {
				// Only the body's behaviours hear OnTriggerStay here; Unity sends trigger messages
				// to both objects.
				foreach (var (body, other) in contacts.ToArray ()) Send (body, "OnTriggerStay", other);
			}
			foreach (var b in Live ()) b.Send ("Update");
			foreach (var i in invokes.Where (i => Due (i.due)).ToArray ()) {
				invokes.Remove (i);
				if (i.owner) i.owner.Send (i.method);
			}
			// A behaviour's coroutines stop for good once its object is inactive or destroyed.
			routines.RemoveAll (r => !r.owner || !r.owner.gameObject.activeInHierarchy);
			foreach (var r in routines.Where (r => Due (r.due)).ToArray ()) {
				routines.Remove (r);
				Resume (r.owner, r.routine);
			}
			foreach (var b in Live ()) b.Send ("LateUpdate");
			foreach (var d in destroys.Where (d => Due (d.due)).ToArray ()) {
				destroys.Remove (d);
				d.obj.Erase ();
			}
			keys.Clear ();
			Load ();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		float fill;
		public float fillAmount {
			get { return fill; }
			set { fill = Math.Clamp (value, 0, 1); }
		}
	}

	public class Button : Component {
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		/// <summary>
		/// The index is ignored and the loaded scene is always given, unlike Unity, which gives the
		/// loaded scene at that index.
		/// </summary>
		public static Scene GetSceneAt (int index) { return new Scene { name = Engine.scenes[Engine.level].name }; }
		public static void LoadScene (string sceneName) { Application.LoadLevel (sceneName); }
	}
}
