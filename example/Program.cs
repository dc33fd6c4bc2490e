/*
 * Runs the game as a console program. Start registers the levels, clears input, sets the data path
 * and loads level 0, and Main then feeds each typed line to Run until input ends or the game asks
 * to quit. Run splits a line into words, and Command acts on the first word. Input commands change
 * Input and advance one frame, wait advances many frames, call sends a message to a script, and
 * show prints state without advancing. When a number fails to parse, the forms table supplies the
 * usage line that is returned instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the host's part: starts at level 0 and reads a user's input as typed lines, a command a
/// line, running 30 frames a second. Every input command runs one frame.
/// </summary>
public static class Host {
	/// <summary>
	/// One frame is 1/30 s, about 0.0333 s.
	/// </summary>
	public const float FrameTime = 1f / 30;
	// The form a command with numbers takes, said when one of them does not parse.
	static readonly Dictionary<string, string> forms = new Dictionary<string, string> {
		{ "wait", "wait SECONDS" }, { "axis", "axis NAME VALUE" }, { "mouse", "mouse X Y" }, { "click", "click X Y" }, { "call", "call OBJECT METHOD [ARG]" }
	};

	public static void Main () {
		Start ();
		string line;
		// The quit flag is checked before each read, so the line after a quit request is never
		// read.
		while (!Engine.quitRequested && (line = Console.ReadLine ()) != null) {
			Console.Write (Run (line));
		}
	}

	public static void Start () {
		Levels.Register ();
		Input.ResetInputAxes ();
		Application.dataPath = Path.Combine (AppContext.BaseDirectory, "Data");
		Engine.LoadLevel (0);
	}

	public static string Run (string line) {
		// Runs of spaces count as one separator, and a blank line returns an empty string without
		// running a frame.
		string[] words = line.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return "";
		}
		try {
			return Command (words);
		} catch (FormatException) {
			return "usage: " + forms [words [0]] + "\n";
		}
	}

	static string Command (string[] words) {
		string rest = string.Join (" ", words.Skip (1));
		switch (words [0]) {
		case "wait":
			// The seconds are turned into whole frames, so wait 0.5 gives 0.5 / (1/30) = 15
			// frames. Zero or a negative time runs none, and no extra frame follows.
			for (int i = (int)Math.Round (float.Parse (rest, CultureInfo.InvariantCulture) / FrameTime); i > 0; i--) {
				Engine.Frame (FrameTime);
			}
			return "";
		case "press":
		case "release":
			// The button name is the whole rest of the line, so it may contain spaces.
			Input.SetButton (rest, words [0] == "press");
			break;
		case "axis":
			// Every word between the command and the last word forms the axis name, so axis Mouse
			// X 0.5 sets Mouse X to 0.5.
			Input.SetAxis (string.Join (" ", words.Skip (1).Take (words.Length - 2)), float.Parse (words.Last (), CultureInfo.InvariantCulture));
			break;
		case "key":
			// Matching ignores case, so key space gives KeyCode.Space.
			Input.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), rest, true));
			break;
		case "mouse":
		case "click":
			// Typed coordinates count down from the top, while Input counts up from the bottom, so
			// click 100 68 gives y = 768 - 68 = 700.
			Input.mousePosition = new Vector3 (float.Parse (words [1]), Screen.height - float.Parse (words [2]), 0);
			if (words [0] == "click") {
				// Fire1 is held for one frame and then released. The shared frame below then runs
				// a second frame in which the release is seen.
				Input.SetButton ("Fire1", true);
				Engine.Frame (FrameTime);
				Input.SetButton ("Fire1", false);
			}
			break;
		case "call":
			return Call (words);
		case "show":
			return words.Length == 1 ? Show () : Show (rest);
		default:
			return "unknown command: " + words [0] + "\n";
		}
		// A single frame runs after press, release, axis, key and mouse, so their edges are seen
		// in that frame.
		Engine.Frame (FrameTime);
		return "";
	}

	// What a button of the scene would send, the argument converted to the method's parameter.
	// The longest leading run of words that names an object is its name.
	static string Call (string[] words) {
		// For call Info Canvas Show, n runs from 1 to 2 and tries Info and then Info Canvas; the
		// last one found wins. At least one word is always left for the method name, and 0 means
		// no multi-word name was found.
		int length = Enumerable.Range (1, Math.Max (words.Length - 2, 0)).LastOrDefault (n => GameObject.Find (string.Join (" ", words, 1, n)) != null);
		if (length > 1) {
			// Merges the name words into a single word, so the method name is at index 2.
			words = new[] { words [0], string.Join (" ", words, 1, length) }.Concat (words.Skip (length + 1)).ToArray ();
		}
		GameObject go = words.Length > 2 ? GameObject.Find (words [1]) : null;
		if (go == null) {
			return words.Length > 2 ? "no object named " + words [1] + "\n" : "usage: " + forms ["call"] + "\n";
		}
		// The first method with that name on any script of the object wins, public or not.
		MethodInfo method = go.GetComponents<MonoBehaviour> ()
			.SelectMany (b => b.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			.FirstOrDefault (m => m.Name == words [2]);
		if (method == null) {
			return "no method " + words [2] + " on " + words [1] + "\n";
		}
		object arg = null;
		// An argument is built only for a method that takes exactly one parameter. Otherwise any
		// extra words are dropped and null is sent.
		if (words.Length > 3 && method.GetParameters ().Length == 1) {
			Type type = method.GetParameters () [0].ParameterType;
			string text = string.Join (" ", words.Skip (3));
			GameObject named = GameObject.Find (text);
			if (type == typeof(GameObject)) {
				arg = named;
			} else if (typeof(Component).IsAssignableFrom (type)) {
				// The component is found on the named object by its type name.
				arg = named == null ? null : named.GetComponent (type.Name);
			} else {
				// Other parameter types are converted from the text, so 2.5 becomes a float for a
				// float parameter.
				arg = Convert.ChangeType (text, type, CultureInfo.InvariantCulture);
			}
		}
		go.SendMessage (words [2], arg);
		Engine.Frame (FrameTime);
		return "";
	}

	static string Show () {
		// Lists the level name, the GUI controls drawn in the last frame, enabled canvases on
		// active objects, and the main camera's pose.
		StringBuilder text = new StringBuilder ("level " + Application.loadedLevelName + "\n");
		foreach (GUIControl control in Engine.controls) {
			text.Append (control).Append ('\n');
		}
		foreach (Canvas canvas in Engine.objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Canvas> ()).Where (c => c != null && c.enabled)) {
			text.Append ("canvas " + canvas.name + "\n");
		}
		Camera main = Camera.main;
		if (main != null) {
			text.Append ("main camera " + main.name + " at " + main.transform.position + " facing " + main.transform.forward + "\n");
		}
		return text.ToString ();
	}

	static string Show (string name) {
		GameObject go = GameObject.Find (name);
		if (go == null) {
			return "no object named " + name + "\n";
		}
		StringBuilder text = new StringBuilder (name + (go.activeSelf ? " active" : " inactive") + " at " + go.transform.position + " facing " + go.transform.forward + "\n");
		// Prints every public instance field of each non-Transform component, and for an Animation
		// also prints its enabled states.
		foreach (Component c in go.GetComponents<Component> ().Where (c => c.GetType () != typeof(Transform))) {
			text.Append ("  " + c.GetType ().Name + ":");
			foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
				text.Append (" " + f.Name + "=" + Format (f.GetValue (c)));
			}
			if (c is Animation) {
				foreach (AnimationState s in ((Animation)c).Cast<AnimationState> ().Where (s => s.enabled)) {
					text.Append (" " + s.name + "(time=" + Format (s.time) + " speed=" + Format (s.speed) + " weight=" + Format (s.weight) + ")");
				}
			}
			text.Append ('\n');
		}
		return text.ToString ();
	}

	static string Format (object value) {
		if (value == null) {
			return "null";
		}
		if (value is Material) {
			return ((Material)value).name + " " + ((Material)value).color;
		}
		if (value is IEnumerable && !(value is string)) {
			// Collections are formatted element by element through this same method, so a list of
			// materials prints each name and color.
			return "[" + string.Join (", ", ((IEnumerable)value).Cast<object> ().Select (Format)) + "]";
		}
		// Invariant culture keeps the decimal point fixed whatever the machine's locale.
		return Convert.ToString (value, CultureInfo.InvariantCulture);
	}
}
