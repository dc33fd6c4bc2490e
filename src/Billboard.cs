/*
 * Faces each rendering camera, then pitches 90 degrees about local x.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

	public void OnWillRenderObject () {
		transform.LookAt(Camera.current.transform);
		transform.Rotate(90, 0, 0);
	}
}
