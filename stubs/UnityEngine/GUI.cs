// Stand-in for the Unity engine (UnityEngine), not the engine itself: immediate-mode GUI. Nothing is
// drawn; each frame's controls are kept for the host to show, and a Fire1 release answers the control
// that Fire1 went down on, as Unity's hot control does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class GUIStyle {
		public string name;

		public static implicit operator GUIStyle (string name) {
			return new GUIStyle { name = name };
		}
	}

	/// <summary>
	/// One control as a frame drew it; rects count y from the top of the screen.
	/// </summary>
	public class GUIControl {
		public string kind, text;
		public Rect rect;
		public bool enabled;
		public bool? value;

		public override string ToString () {
			return kind + " " + rect + " \"" + text + "\"" + (enabled ? "" : " disabled") + (value == null ? "" : value.Value ? " on" : " off");
		}
	}

	public static class GUI {
		public static GUISkin skin;
		public static bool enabled = true;
		public static Color color = new Color (1, 1, 1, 1);
		internal static List<GUIControl> drawn = new List<GUIControl> ();
		internal static Rect? pressed;

		internal static void Reset () {
			skin = null;
			enabled = true;
			color = new Color (1, 1, 1, 1);
		}

		internal static bool Draw (string kind, Rect rect, string text) {
			drawn.Add (new GUIControl { kind = kind, rect = rect, text = text, enabled = enabled });
			Vector2 pointer = new Vector2 (Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			bool inside = enabled && kind != "Box" && rect.Contains (pointer);
			if (inside && Input.GetButtonDown ("Fire1")) {
				pressed = rect;
			}
			return inside && Input.GetButtonUp ("Fire1") && Equals (pressed, rect);
		}

		public static void Box (Rect position, string text, GUIStyle style = null) {
			Draw ("Box", position, text);
		}

		public static bool Button (Rect position, string text) {
			return Draw ("Button", position, text);
		}

		public static bool Toggle (Rect position, bool value, string text, GUIStyle style) {
			bool now = Draw ("Toggle", position, text) ? !value : value;
			drawn [drawn.Count - 1].value = now;
			return now;
		}
	}

	public class GUILayoutOption {
		internal float? width, height;
	}

	/// <summary>
	/// Places its controls left to right from the corner of the open area.
	/// </summary>
	public static class GUILayout {
		static Vector2 next;

		public static void BeginArea (Rect screenRect) {
			next = new Vector2 (screenRect.x, screenRect.y);
		}

		public static void EndArea () {
		}

		public static void BeginHorizontal () {
		}

		public static void EndHorizontal () {
		}

		public static GUILayoutOption Width (float width) {
			return new GUILayoutOption { width = width };
		}

		public static GUILayoutOption Height (float height) {
			return new GUILayoutOption { height = height };
		}

		public static bool Button (string text, params GUILayoutOption[] options) {
			float width = options.Select (o => o.width).LastOrDefault (w => w != null) ?? 100;
			float height = options.Select (o => o.height).LastOrDefault (h => h != null) ?? 20;
			Rect rect = new Rect (next.x, next.y, width, height);
			next.x += width;
			return GUI.Draw ("Button", rect, text);
		}
	}
}
