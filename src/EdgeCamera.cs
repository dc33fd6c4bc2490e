using UnityEngine;

/// <summary>
/// Keeps this camera on the main camera's pose every frame so both render the same view.
/// </summary>
public class EdgeCamera : MonoBehaviour {
	public Camera mainCamera;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.position = mainCamera.transform.position;
		this.transform.rotation = mainCamera.transform.rotation;
	}

	void OnGUI()
	{

	}
}
