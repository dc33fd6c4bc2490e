/*
 * While Fire1 is held, mouse motion turns this object's camera in place, since camera.transform is
 * this transform. Yaw is about world up, and pitch is about the object's right axis.
 */
using UnityEngine;

public class FreeLook : MonoBehaviour {
				
	public float VerticalSensitivity;
	public float HorizontalSensitivity;
	
	public bool invertMouse;
	private float verticalOffset;

	private float VerticalRotation;
	private float HorizontalRotation;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButton("Fire1"))
		{
			HorizontalRotation = Input.GetAxis("Mouse X") * HorizontalSensitivity;
			if(invertMouse)
			{
				VerticalRotation = -Input.GetAxis("Mouse Y") * VerticalSensitivity;
			} else {
				VerticalRotation = Input.GetAxis("Mouse Y") * VerticalSensitivity;
			}

			verticalOffset -= VerticalRotation;
			
			// The yaw runs first, so the pitch uses the right axis after this frame's yaw, and
			// invertMouse flips the pitch direction.
			camera.transform.RotateAround(transform.position, Vector3.up, HorizontalRotation);
			camera.transform.RotateAround(transform.position, transform.right, -VerticalRotation);
		}
	}
}
