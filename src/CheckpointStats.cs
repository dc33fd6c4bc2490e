/*
 * Holds a checkpoint's camera and focus poses plus offset and zoom; Start moves the object to the
 * camera pose.
 */
using UnityEngine;

public class CheckpointStats : MonoBehaviour {
	public Vector3 camPosition;
	public Quaternion camRotation;
	public Vector3 focusPosition;
	public Quaternion focusRotation;
	public float verticalOffset;
	public float cumulativeZoom;

	// Use this for initialization
	void Start () {
		gameObject.transform.position = camPosition;
		gameObject.transform.rotation = camRotation;
	}
}
