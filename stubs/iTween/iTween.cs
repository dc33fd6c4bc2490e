// A small working replacement of the iTween asset, written from its callers in src/, not from the
// asset's code: MoveTo along a path or to a position, ValueTo, and points on a path.
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// One running tween, a component on the object it moves, run by the player loop.
/// </summary>
public class iTween : MonoBehaviour {
	public enum EaseType {
		linear, easeInExpo, easeInOutSine
	}

	public enum LoopType {
		none
	}

	public string tweenName;
	Hashtable args;
	Vector3[] path;
	float duration, delay, elapsed;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash [args [i]] = args [i + 1];
		}
		return hash;
	}

	// Along "path", or from where the object stands when its delay ends to "position".
	public static void MoveTo (GameObject target, Hashtable args) {
		Launch (target, args).Follow ((Vector3[])args ["path"]);
	}

	public static void ValueTo (GameObject target, Hashtable args) {
		Launch (target, args);
	}

	static iTween Launch (GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween> ();
		tween.args = args;
		tween.tweenName = (string)args ["name"];
		tween.delay = args.Contains ("delay") ? System.Convert.ToSingle (args ["delay"]) : 0;
		tween.duration = args.Contains ("time") ? System.Convert.ToSingle (args ["time"]) : 1;
		return tween;
	}

	// A fraction of the way along the nodes, node i standing at i/(n-1).
	public static void PutOnPath (GameObject target, Vector3[] path, float percent) {
		target.transform.position = PointOnPath (path, percent);
	}

	static Vector3 PointOnPath (Vector3[] path, float percent) {
		if (path.Length == 1) {
			return path [0];
		}
		float at = Mathf.Clamp01 (percent) * (path.Length - 1);
		int i = System.Math.Min ((int)at, path.Length - 2);
		return Vector3.Lerp (path [i], path [i + 1], at - i);
	}

	public static float PathLength (Vector3[] path) {
		float length = 0;
		for (int i = 1; i < path.Length; i++) {
			length += Vector3.Distance (path [i - 1], path [i]);
		}
		return length;
	}

	// The object needs no readying for this replacement's tweens.
	public static void Init (GameObject target) {
	}

	public static void StopByName (string name) {
		foreach (iTween tween in FindObjectsOfType (typeof(iTween)).Cast<iTween> ().Where (t => t.tweenName == name)) {
			Destroy (tween);
		}
	}

	// At "speed" the time is the path's length over it.
	void Follow (Vector3[] nodes) {
		path = nodes;
		if (path != null && args.Contains ("speed")) {
			duration = PathLength (path) / System.Convert.ToSingle (args ["speed"]);
		}
	}

	void Update () {
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		if (args.Contains ("position") && path == null) {
			Follow (new Vector3[] { transform.position, (Vector3)args ["position"] });
		}
		float t = duration > 0 ? Mathf.Clamp01 ((elapsed - delay) / duration) : 1;
		float eased = t >= 1 ? 1 : Ease (t);
		if (path != null) {
			Vector3 next = PointOnPath (path, eased);
			if (args.Contains ("orienttopath")) {
				transform.LookAt (next);
			}
			transform.position = next;
		} else {
			float from = System.Convert.ToSingle (args ["from"]), to = System.Convert.ToSingle (args ["to"]);
			Message ("onupdate", "onupdatetarget", from + (to - from) * eased);
		}
		if (t >= 1) {
			Destroy (this);
			Message ("oncomplete", "oncompletetarget", args ["oncompleteparams"]);
		}
	}

	float Ease (float t) {
		switch (args.Contains ("easetype") ? (EaseType)args ["easetype"] : EaseType.linear) {
		case EaseType.easeInExpo:
			return Mathf.Pow (2, 10 * (t - 1));
		case EaseType.easeInOutSine:
			return -0.5f * (Mathf.Cos (Mathf.PI * t) - 1);
		default:
			return t;
		}
	}

	// To the named target, or to the tweened object when none is named.
	void Message (string method, string target, object value) {
		if (args.Contains (method)) {
			((GameObject)(args [target] ?? gameObject)).SendMessage ((string)args [method], value);
		}
	}
}
