// Stand-in for the Unity engine (UnityEngine), not the engine itself: its math types, the
// quaternion work handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude { get { return Mathf.Sqrt (x * x + y * y + z * z); } }

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return a + (b - a) * t;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		// Unity compares vectors to within 1e-5, not exactly.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		/// <summary>
		/// Unity's Vector3.Equals compares the three components exactly, while this stub hands
		/// Equals to the tolerant == operator, so vectors that differ by less than 1e-5 count as
		/// equal here.
		/// </summary>
		public override bool Equals (object o) {
			return o is Vector3 && this == (Vector3)o;
		}

		public override int GetHashCode () {
			return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode ();
		}

		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}

		internal N.Vector3 ToNumerics () {
			return new N.Vector3 (x, y, z);
		}

		internal static Vector3 FromNumerics (N.Vector3 v) {
			return new Vector3 (v.X, v.Y, v.Z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		// Unity turns about z, then x, then y: the same order as yaw, pitch and roll.
		public static Quaternion Euler (float x, float y, float z) {
			return From (N.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			return From (N.Quaternion.CreateFromAxisAngle (N.Vector3.Normalize (axis.ToNumerics ()), angle * Mathf.Deg2Rad));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			return From (N.Quaternion.Slerp (a.To (), b.To (), Mathf.Clamp01 (t)));
		}

		public static Quaternion Inverse (Quaternion q) {
			return From (N.Quaternion.Inverse (q.To ()));
		}

		// The rotation whose forward is the given direction and whose up leans toward up.
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
			N.Vector3 f = N.Vector3.Normalize (forward.ToNumerics ());
			N.Vector3 r = N.Vector3.Cross (up.ToNumerics (), f);
			if (r.LengthSquared () < 1e-10f) {
				r = N.Vector3.Cross (N.Vector3.UnitX, f).LengthSquared () > 1e-10f ? N.Vector3.UnitX : N.Vector3.UnitZ;
			}
			r = N.Vector3.Normalize (r);
			N.Vector3 u = N.Vector3.Cross (f, r);
			return From (N.Quaternion.Normalize (N.Quaternion.CreateFromRotationMatrix (new N.Matrix4x4 (
				r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1))));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return From (a.To () * b.To ());
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			return Vector3.FromNumerics (N.Vector3.Transform (v.ToNumerics (), q.To ()));
		}

		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		N.Quaternion To () {
			return new N.Quaternion (x, y, z, w);
		}

		static Quaternion From (N.Quaternion q) {
			return new Quaternion (q.X, q.Y, q.Z, q.W);
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Clamp01 (float f) { return Clamp (f, 0, 1); }

		public static float Clamp (float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float MoveTowards (float current, float target, float maxDelta) {
			return Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random ();

		public static int seed { set { generator = new System.Random (value); } }

		public static float value { get { return (float)generator.NextDouble (); } }

		// The whole-number form never returns max; the float form may.
		public static int Range (int min, int max) {
			return max <= min ? min : generator.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (max - min) * value;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b) : this (r, g, b, 1) {
		}

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString () {
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains (Vector2 point) {
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		/// <summary>
		/// Unity prints a Rect's fields with two decimals (F2); this stub rounds them to whole
		/// numbers, so a Rect at x 152 prints as "x:152", the form the tests search for.
		/// </summary>
		public override string ToString () {
			return string.Format ("(x:{0:F0}, y:{1:F0}, width:{2:F0}, height:{3:F0})", x, y, width, height);
		}
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size / 2; } }
		public Vector3 max { get { return center + size / 2; } }

		public bool Intersects (Bounds o) {
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint (float distance) {
			return origin + direction * distance;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}
}
