// Stand-in for the Unity engine (UnityEngine), not the engine itself: objects, components and the
// transform hierarchy, each doing plainly what Unity does with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool (Object o) {
			return !ReferenceEquals (o, null) && o.Alive ();
		}

		internal virtual bool Alive () {
			return !destroyed;
		}

		public static Object Instantiate (Object original) {
			return Engine.Instantiate (original);
		}

		public static void Destroy (Object o) {
			Engine.Destroy (o);
		}

		public static Object[] FindObjectsOfType (Type type) {
			return Engine.Components ().Where (type.IsInstanceOfType).ToArray ();
		}

		public static Object FindObjectOfType (Type type) {
			return FindObjectsOfType (type).FirstOrDefault ();
		}

		/// <summary>
		/// Unity's ToString adds the type in parentheses after the name; this stub returns the bare
		/// name only.
		/// </summary>
		public override string ToString () {
			return name;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		public string tag = "Untagged";

		public GameObject () : this ("New Game Object") {
		}

		// A RectTransform among the types takes the place of the plain Transform, as in Unity.
		public GameObject (string name, params Type[] types) {
			this.name = name;
			transform = types.Contains (typeof(RectTransform)) ? new RectTransform () : new Transform ();
			Attach (transform);
			Engine.objects.Add (this);
			foreach (Type t in types.Where (t => t != typeof(RectTransform))) {
				AddComponent (t);
			}
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Camera camera { get { return GetComponent<Camera> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }

		public void SetActive (bool value) {
			active = value;
		}

		internal void Attach (Component c) {
			c.gameObject = this;
			components.Add (c);
		}

		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			Attach (c);
			Engine.Awake (c);
			return c;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof(T));
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public Component GetComponent (string type) {
			return components.FirstOrDefault (c => c.GetType ().Name == type);
		}

		public T[] GetComponents<T> () where T : Component {
			return components.OfType<T> ().ToArray ();
		}

		// Only this object and its active children are searched, as in Unity 4.
		public T[] GetComponentsInChildren<T> () where T : Component {
			List<T> found = new List<T> (GetComponents<T> ());
			foreach (Transform child in transform) {
				if (child.gameObject.active) {
					found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
				}
			}
			return found.ToArray ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			return activeInHierarchy ? GetComponentsInChildren<T> ().FirstOrDefault () : null;
		}

		// Reaches private methods with no argument or one, on every script of the object.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				received |= Engine.Call (c, methodName, value);
			}
			if (!received) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name) {
			// Unity's GameObject.Find returns only active objects; this stub skips destroyed
			// objects but still returns objects that SetActive(false) has turned off.
			return Engine.objects.FirstOrDefault (o => o.name == name && !o.destroyed);
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public Animation animation { get { return gameObject.animation; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal override bool Alive () {
			return !destroyed && gameObject;
		}

		public T GetComponentInChildren<T> () where T : Component {
			return gameObject.GetComponentInChildren<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world pose, as Unity does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent (value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent (Transform value) {
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			parentTransform = value;
			if (value != null) {
				value.children.Add (this);
			}
		}

		public Vector3 position {
			// No scale enters the world position here, unlike Unity, where a parent's scale also
			// stretches localPosition.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void LookAt (Transform target) {
			LookAt (target.position);
		}

		public void LookAt (Vector3 point) {
			if (point != position) {
				rotation = Quaternion.LookRotation (point - position, Vector3.up);
			}
		}

		// Turns in the transform's own space.
		public void Rotate (float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler (x, y, z);
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public IEnumerator GetEnumerator () {
			return children.ToArray ().GetEnumerator ();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}
}
