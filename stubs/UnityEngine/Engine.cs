// Stand-in for the Unity engine (UnityEngine), not the engine itself: the player loop that the host
// calls once a frame, with input, time, screen, application and log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// The host's side of the engine: the loaded objects, the registered levels, and one frame.
	/// </summary>
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		public static List<GUIControl> controls = new List<GUIControl> ();
		public static bool quitRequested;
		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>> ();
		static bool loading;
		internal static int pendingLevel = -1;

		public static void AddLevel (string name, Action build) {
			levels.Add (new KeyValuePair<string, Action> (name, build));
		}

		internal static int LevelIndex (string name) {
			return levels.FindIndex (l => l.Key == name);
		}

		// Unloads every object, builds the level, then wakes what it built, as a scene load does.
		public static void LoadLevel (int index) {
			foreach (GameObject go in objects) {
				go.destroyed = true;
			}
			objects.Clear ();
			touching.Clear ();
			controls = new List<GUIControl> ();
			loading = true;
			levels [index].Value ();
			loading = false;
			Application.loadedLevelName = levels [index].Key;
			foreach (Component c in Components ()) {
				Awake (c);
			}
		}

		internal static void Awake (Component c) {
			if (!loading && !c.awoken) {
				c.awoken = true;
				Call (c, "Awake", null);
			}
		}

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			bool started = true;
			while (started) {
				started = false;
				foreach (MonoBehaviour b in Scripts ().Where (b => !b.started)) {
					b.started = started = true;
					Call (b, "Start", null);
				}
			}
			// OnMouseDown is driven here by the Fire1 button, where Unity uses the left mouse
			// button.
			if (Input.GetButtonDown ("Fire1") && Camera.main) {
				MouseDown (Camera.main.ScreenPointToRay (Input.mousePosition));
			}
			Triggers ();
			foreach (MonoBehaviour b in Scripts ().Where (b => b.started)) {
				Call (b, "Update", null);
			}
			foreach (Animation a in Behaviours ().OfType<Animation> ().ToArray ()) {
				a.Advance (deltaTime);
			}
			Render ();
			GUI.drawn = new List<GUIControl> ();
			if (Input.GetButtonDown ("Fire1")) {
				GUI.pressed = null;
			}
			foreach (MonoBehaviour b in Scripts ()) {
				GUI.Reset ();
				Call (b, "OnGUI", null);
			}
			controls = GUI.drawn;
			Input.EndFrame ();
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel (level);
			}
		}

		static void MouseDown (Ray ray) {
			RaycastHit hit, nearest = new RaycastHit ();
			foreach (Collider c in Components ().OfType<Collider> ()) {
				if (c.Raycast (ray, out hit, Mathf.Infinity) && (nearest.collider == null || hit.distance < nearest.distance)) {
					nearest = hit;
				}
			}
			if (nearest.collider != null) {
				Send (nearest.collider.gameObject, "OnMouseDown", null);
			}
		}

		// A trigger pair that starts to overlap sends OnTriggerEnter to both objects.
		static void Triggers () {
			Collider[] all = Components ().OfType<Collider> ().ToArray ();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>> ();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					// Unlike Unity, no Rigidbody is needed, bounds boxes are compared, and neither
					// OnTriggerStay nor OnTriggerExit is ever sent.
					if ((all [i].isTrigger || all [j].isTrigger) && all [i].bounds.Intersects (all [j].bounds)) {
						KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider> (all [i], all [j]);
						now.Add (pair);
						if (!touching.Contains (pair)) {
							Send (all [i].gameObject, "OnTriggerEnter", all [j]);
							Send (all [j].gameObject, "OnTriggerEnter", all [i]);
						}
					}
				}
			}
			touching = now;
		}

		static void Render () {
			foreach (Camera cam in Behaviours ().OfType<Camera> ().ToArray ()) {
				Camera.current = cam;
				Send (cam.gameObject, "OnPreRender", null);
				foreach (Renderer r in Components ().OfType<Renderer> ().Where (r => r.enabled).ToArray ()) {
					Send (r.gameObject, "OnWillRenderObject", null);
				}
				if (cam.gameObject.components.Any (c => Method (c.GetType (), "OnRenderImage") != null)) {
					Send (cam.gameObject, "OnRenderImage", cam.Source (), cam.targetTexture);
				}
			}
			Camera.current = null;
		}

		internal static IEnumerable<Component> Components () {
			return objects.ToArray ().Where (o => o.activeInHierarchy).SelectMany (o => o.components.ToArray ());
		}

		static IEnumerable<Behaviour> Behaviours () {
			return Components ().OfType<Behaviour> ().Where (b => b.enabled);
		}

		// Each script is checked again when its turn comes, since an earlier one may turn it off.
		static IEnumerable<MonoBehaviour> Scripts () {
			foreach (MonoBehaviour b in Behaviours ().OfType<MonoBehaviour> ().ToArray ()) {
				if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) {
					yield return b;
				}
			}
		}

		static void Send (GameObject go, string method, params object[] args) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour> ().Where (b => b.enabled).ToArray ()) {
				Call (b, method, args);
			}
		}

		internal static MethodInfo Method (Type type, string name) {
			MethodInfo m;
			string key = type.FullName + "." + name;
			if (!methods.TryGetValue (key, out m)) {
				m = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault (i => i.Name == name && i.GetParameters ().Length <= 2);
				methods [key] = m;
			}
			return m;
		}

		// Calls the method with as many of the arguments as it takes; false when there is none.
		internal static bool Call (Component c, string name, params object[] args) {
			MethodInfo m = Method (c.GetType (), name);
			if (m == null) {
				return false;
			}
			object[] given = args ?? new object[0];
			object[] pass = new object[m.GetParameters ().Length];
			Array.Copy (given, pass, Math.Min (given.Length, pass.Length));
			try {
				m.Invoke (c, pass);
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.LogError (e.InnerException);
			}
			return true;
		}

		internal static Object Instantiate (Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> copies = new Dictionary<object, object> ();
			Copy (source, null, copies);
			((GameObject)copies [source]).name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in copies.Where (p => p.Key is Component && !(p.Key is Transform))) {
				for (Type t = pair.Key.GetType (); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue (pair.Key);
						object copy;
						f.SetValue (pair.Value, value != null && copies.TryGetValue (value, out copy) ? copy : value);
					}
				}
			}
			foreach (Component c in copies.Values.OfType<Component> ()) {
				Awake (c);
			}
			return (Object)copies [original];
		}

		static void Copy (GameObject source, Transform parent, Dictionary<object, object> copies) {
			GameObject go = new GameObject (source.name, source.transform.GetType ());
			go.tag = source.tag;
			go.active = source.active;
			go.transform.SetParent (parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			copies [source] = go;
			copies [source.transform] = go.transform;
			foreach (Component c in source.components.Where (c => !(c is Transform))) {
				Component copy = (Component)Activator.CreateInstance (c.GetType ());
				go.Attach (copy);
				copies [c] = copy;
			}
			foreach (Transform child in source.transform) {
				Copy (child.gameObject, go.transform, copies);
			}
		}

		/// <summary>
		/// Removal happens at once here, while Unity's Destroy waits until the end of the current
		/// frame.
		/// </summary>
		internal static void Destroy (Object o) {
			GameObject go = o as GameObject;
			if (go == null) {
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			foreach (Transform child in go.transform) {
				Destroy (child.gameObject);
			}
			go.transform.SetParent (null);
			go.destroyed = true;
			objects.Remove (go);
		}

		// A prefab is an asset, not a part of the scene: it gets no calls and is only copied.
		public static void MakePrefab (GameObject go) {
			objects.Remove (go);
			foreach (Transform child in go.transform) {
				MakePrefab (child.gameObject);
			}
		}
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1024 by 768 screen, where Unity reports the real window size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
	}

	public enum KeyCode {
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return
	}

	/// <summary>
	/// Buttons, axes, keys and the pointer, set by the host; edges hold for the frame of the change.
	/// </summary>
	public static class Input {
		static readonly HashSet<string> held = new HashSet<string> (), down = new HashSet<string> (), up = new HashSet<string> ();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static Vector3 mousePosition;

		public static bool GetButton (string name) {
			return held.Contains (name);
		}

		public static bool GetButtonDown (string name) {
			return down.Contains (name);
		}

		public static bool GetButtonUp (string name) {
			return up.Contains (name);
		}

		public static bool GetKeyDown (KeyCode key) {
			return keysDown.Contains (key);
		}

		public static float GetAxis (string name) {
			float value;
			return axes.TryGetValue (name, out value) ? value : 0;
		}

		public static void ResetInputAxes () {
			axes.Clear ();
			held.Clear ();
			down.Clear ();
		}

		public static void SetButton (string name, bool pressed) {
			if (pressed && held.Add (name)) {
				down.Add (name);
			} else if (!pressed && held.Remove (name)) {
				up.Add (name);
			}
		}

		public static void SetAxis (string name, float value) {
			axes [name] = value;
		}

		public static void PressKey (KeyCode key) {
			keysDown.Add (key);
		}

		internal static void EndFrame () {
			down.Clear ();
			up.Clear ();
			keysDown.Clear ();
		}
	}

	public static class Application {
		public static string dataPath = "";
		public static bool isEditor;
		public static string loadedLevelName;

		public static void Quit () {
			Engine.quitRequested = true;
		}

		// Carried out at the end of the frame.
		public static void LoadLevel (int index) {
			Engine.pendingLevel = index;
		}

		public static void LoadLevel (string name) {
			if (Engine.LevelIndex (name) < 0) {
				Debug.LogError ("Level '" + name + "' couldn't be loaded");
			} else {
				LoadLevel (Engine.LevelIndex (name));
			}
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void LogWarning (object message) {
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message) {
			Console.WriteLine ("Error: " + message);
		}
	}
}
