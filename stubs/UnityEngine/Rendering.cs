// Stand-in for the Unity engine (UnityEngine), not the engine itself: renderers, materials,
// colliders, cameras and render textures. Nothing is drawn; the state that scripts read is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool instanced;

		// The renderer's own copies, made on first use and named as Unity names them.
		public Material[] materials {
			get {
				if (!instanced) {
					instanced = true;
					sharedMaterials = sharedMaterials.Select (m => new Material (m) { name = m.name + " (Instance)" }).ToArray ();
				}
				return sharedMaterials;
			}
		}
	}

	public class Material : Object {
		public Color color = new Color (1, 1, 1, 1);
		public Shader shader;

		public Material (Shader shader) {
			this.shader = shader;
		}

		public Material (Material source) {
			name = source.name;
			color = source.color;
			shader = source.shader;
		}
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader> ();

		public static Shader Find (string name) {
			Shader s;
			if (!shaders.TryGetValue (name, out s)) {
				shaders [name] = s = new Shader { name = name };
			}
			return s;
		}
	}

	/// <summary>
	/// A box, axis-aligned in the world, around the object's position.
	/// </summary>
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = new Vector3 (1, 1, 1);

		public Bounds bounds { get { return new Bounds (transform.position + center, size); } }

		// A ray that starts inside the box does not hit it, as with Unity's colliders.
		public bool Raycast (Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit ();
			Vector3 min = bounds.min, max = bounds.max;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (d [i]) < 1e-8f) {
					if (o [i] < lo [i] || o [i] > hi [i]) {
						return false;
					}
				} else {
					float t1 = (lo [i] - o [i]) / d [i], t2 = (hi [i] - o [i]) / d [i];
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
			}
			if (near > far || near < 0 || near > maxDistance) {
				return false;
			}
			hit.point = ray.GetPoint (near);
			hit.distance = near;
			hit.collider = this;
			return true;
		}
	}

	public enum RenderingPath {
		UsePlayerSettings, VertexLit, Forward, DeferredLighting
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public Color backgroundColor = new Color (0.19f, 0.3f, 0.47f, 0);
		public RenderingPath renderingPath;
		public RenderTexture targetTexture;
		RenderTexture source;

		public static Camera current { get; internal set; }

		public static Camera main {
			get {
				return Engine.objects.Where (o => o.tag == "MainCamera" && o.activeInHierarchy)
					.Select (o => o.camera).FirstOrDefault (c => c != null && c.enabled);
			}
		}

		public RenderingPath actualRenderingPath {
			get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
		}

		// Through the pointer at the camera's pose by its vertical field of view.
		public Ray ScreenPointToRay (Vector3 point) {
			float tan = Mathf.Sin (fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos (fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 dir = new Vector3 ((point.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (point.y / Screen.height * 2 - 1) * tan, 1);
			return new Ray (transform.position, transform.rotation * dir);
		}

		// The image that the camera rendered: here only its background colour.
		internal RenderTexture Source () {
			if (source == null || source.width != Screen.width || source.height != Screen.height) {
				source = new RenderTexture (Screen.width, Screen.height, 24);
			}
			Array.Fill (source.pixels, backgroundColor);
			return source;
		}
	}

	public enum RenderTextureFormat {
		ARGB32, Depth, ARGBHalf, Default
	}

	public class RenderTexture : Object {
		public static RenderTexture active;
		public int width, height;
		public RenderTextureFormat format;
		public Color[] pixels;

		public RenderTexture (int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) {
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}
	}

	public static class Graphics {
		// A null destination is the screen, which nothing here shows.
		public static void Blit (RenderTexture source, RenderTexture dest) {
			if (dest != null) {
				Array.Copy (source.pixels, dest.pixels, Math.Min (source.pixels.Length, dest.pixels.Length));
			}
		}
	}

	public class Texture2D : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class GUISkin : Object {
	}
}
