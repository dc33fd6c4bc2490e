// A small working replacement of the iTween asset, written from its callers in src/, not from the
// asset's code: a named path that registers itself when it wakes.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour {
	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath> ();
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3> ();

	void Awake () {
		paths [pathName] = this;
	}

	public static Vector3[] GetPath (string requestedName) {
		iTweenPath path;
		if (paths.TryGetValue (requestedName, out path)) {
			return path.nodes.ToArray ();
		}
		Debug.Log ("No path named " + requestedName);
		return null;
	}
}
