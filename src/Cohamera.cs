/*
 * Mouse and keyboard orbit camera. The camera is parented to a focus object: movement keys slide
 * the focus inside a rectangle taken from a plane collider, a right-button drag yaws the focus and
 * pitches the camera around it, and the Zoom axis moves the camera along its forward.
 * verticalOffset and cumulativeZoom count pitch and zoom so they can be held between their Min and
 * Max values. Start applies optional initial poses, then overrides speed, sensitivity and invert
 * from Controls.cfg.
 */
using UnityEngine;

public class Cohamera : MonoBehaviour {
	
	public GameObject CameraFocus;
	public float MovementSpeed;
	public float VerticalSensitivity;
	public float HorizontalSensitivity;
	public float ZoomSensitivity;

	public float VerticalRotation;
	public float HorizontalRotation;

	public float VerticalMax;
	public float VerticalMin;

	public float Zoom;
	public float ZoomMax;
	public float ZoomMin;

	public bool invertMouse;

	public float verticalOffset;
	public float horizontalOffset;
	public float cumulativeZoom;

	public bool disableControls;
	
	public Collider CameraPlane;
	private Rect CameraArea;

	public bool useInit;
	public Vector3 initFocusPosition;
	public Quaternion initFocusRotation;
	public Vector3 initCameraPosition;
	public Quaternion initCameraRotation;
	public float initVerticalOffset;
	public float initCumulativeZoom;

	void Start()
	{
		// Parenting the camera to the focus lets a yaw of the focus carry the camera around with
		// it.
		transform.parent = CameraFocus.transform;
		// These are defaults that useInit may replace, and they are the starting points for the
		// pitch and zoom clamps in Update.
		verticalOffset = 100;
		cumulativeZoom = ZoomMax / 2;

		if(useInit)
		{
			CameraFocus.transform.localPosition = initFocusPosition;
			CameraFocus.transform.localRotation = initFocusRotation;
			verticalOffset = initVerticalOffset;
			cumulativeZoom = initCumulativeZoom;
			transform.localPosition = initCameraPosition;
			transform.localRotation = initCameraRotation;
		}
		
		if(System.IO.File.Exists(Application.dataPath + "/Controls.cfg"))
		{
			// The added newline ends the last line too, as the parsing below expects of each line.
			string config = System.IO.File.ReadAllText(Application.dataPath + "/Controls.cfg") + "\n";
			// Four key=value lines are read in order, and the keys are ignored: speed, mouse
			// sensitivity for both axes, zoom sensitivity, then the invert flag. Each substring
			// runs from after '=' through the newline, so "Speed=10\n" gives "10\n", which
			// int.Parse accepts. A non-integer value throws, which skips the rest of Start,
			// including CameraArea.
			MovementSpeed = int.Parse(config.Substring(config.IndexOf("=")+1, (config.IndexOf("\n")-config.IndexOf("="))));
			config = config.Remove(0,config.IndexOf("\n")+1);
			int mouseSensitivity = int.Parse(config.Substring(config.IndexOf("=")+1, (config.IndexOf("\n")-config.IndexOf("="))));
			VerticalSensitivity = mouseSensitivity;
			HorizontalSensitivity = mouseSensitivity;
			config = config.Remove(0,config.IndexOf("\n")+1);
			ZoomSensitivity = int.Parse(config.Substring(config.IndexOf("=")+1, (config.IndexOf("\n")-config.IndexOf("="))));
			config = config.Remove(0,config.IndexOf("\n")+1);
			invertMouse = bool.Parse(config.Substring(config.IndexOf("=")+1, (config.IndexOf("\n")-config.IndexOf("="))));
		}
		
		float zMax;
		float zMin;
		float xMax;
		float xMin;
		
		// Focus bounds come from the plane collider, its x range as the Rect's x and its z range as
		// the Rect's y.
		zMax = CameraPlane.transform.position.z + (CameraPlane.collider.bounds.size.z/2);
		// Half sizes are measured from the transform's position, so a plane at x 0 that is 100
		// wide gives x from -50 to 50.
		zMin = CameraPlane.transform.position.z - (CameraPlane.collider.bounds.size.z/2);
		xMax = CameraPlane.transform.position.x + (CameraPlane.collider.bounds.size.x/2);
		xMin = CameraPlane.transform.position.x - (CameraPlane.collider.bounds.size.x/2);
		
		CameraArea = new Rect(xMin, zMin, xMax-xMin, zMax-zMin);
	}
	
	void Update()
	{
		// Keeps the camera aimed at the focus except while Fire1 is held, and Fire1 also suspends
		// moving, orbiting and zooming from its press to its release.
		if(!Input.GetButton("Fire1"))
		{
			transform.LookAt(CameraFocus.transform);
		}

		if(Input.GetButtonDown("Fire1"))
		{
			DisableControls();
		}

		if(Input.GetButtonUp("Fire1"))
		{
			EnableControls();
		}

		float h = Mathf.Deg2Rad * HorizontalRotation;
	   
		Vector3 right;
		right.x = Mathf.Cos(h);
		right.z = Mathf.Sin(h);
		right.y = 0;
		
		Vector3 forward;
		forward.x = Mathf.Sin(h);
		forward.z = -Mathf.Cos(h);
		forward.y = 0;

		float tempMovementSpeed;

		// Shift multiplies the step by 5; the step scales with deltaTime, so speed is per second.
		if(Input.GetButton("Shift"))
		{
			tempMovementSpeed = MovementSpeed * 5 * Time.deltaTime;
		} else {
			tempMovementSpeed = MovementSpeed * Time.deltaTime;
		}
		
		if(Input.GetButton("Horizontal") && !disableControls)
		{	
			// Horizontal moves the focus along its own backward direction and Vertical moves it
			// along its right; only x and z are clamped, and y is kept.
			Vector3 newCameraFocusPosition = CameraFocus.transform.position + -CameraFocus.transform.forward * Input.GetAxis("Horizontal")  * tempMovementSpeed;
			newCameraFocusPosition.z = Mathf.Clamp(newCameraFocusPosition.z, CameraArea.yMin, CameraArea.yMax);
			newCameraFocusPosition.x = Mathf.Clamp(newCameraFocusPosition.x, CameraArea.xMin, CameraArea.xMax);
			CameraFocus.transform.position = (newCameraFocusPosition);
		}

		if(Input.GetButton("Vertical") && !disableControls)
		{
			Vector3 newCameraFocusPosition = CameraFocus.transform.position + CameraFocus.transform.right * Input.GetAxis("Vertical")  * tempMovementSpeed;
			newCameraFocusPosition.z = Mathf.Clamp(newCameraFocusPosition.z, CameraArea.yMin, CameraArea.yMax);
			newCameraFocusPosition.x = Mathf.Clamp(newCameraFocusPosition.x, CameraArea.xMin, CameraArea.xMax);
			CameraFocus.transform.position = newCameraFocusPosition;
		}

		if(Input.GetButton("Fire2") && !disableControls)
		{
			// These are per-frame amounts from this frame's mouse motion, not running totals.
			HorizontalRotation = Input.GetAxis("Mouse X") * HorizontalSensitivity;
			if(invertMouse)
			{
				VerticalRotation = -Input.GetAxis("Mouse Y") * VerticalSensitivity;
			} else {
				VerticalRotation = Input.GetAxis("Mouse Y") * VerticalSensitivity;
			}

			// Pitch accumulates in verticalOffset. At a limit it is pinned and that frame's pitch
			// is skipped: with a max of 170, an offset of 169 minus -3 gives 172, which is set to
			// 170 while the camera stays put.
			verticalOffset -= VerticalRotation;
			
			// Yaw turns the focus about world up, carrying the child camera; pitch turns the
			// camera around the focus about the focus's forward axis.
			CameraFocus.transform.RotateAround(CameraFocus.transform.position, Vector3.up, HorizontalRotation);
			if(verticalOffset >= VerticalMax)
			{
				verticalOffset = VerticalMax;
			} else if(verticalOffset <= VerticalMin)
			{
				verticalOffset = VerticalMin;
			} else {
				transform.RotateAround(CameraFocus.transform.position, CameraFocus.transform.forward, VerticalRotation);
			}
		}

		if(Input.GetAxis("Zoom") != 0 && !disableControls)
		{
			Zoom = Input.GetAxis("Zoom") * ZoomSensitivity;
			// Positive Zoom input moves the camera forward and lowers cumulativeZoom, with the
			// same pinning as pitch at ZoomMin and ZoomMax.
			cumulativeZoom -= Input.GetAxis("Zoom") * ZoomSensitivity;

			if(cumulativeZoom >= ZoomMax)
			{
				cumulativeZoom = ZoomMax;
			} else if(cumulativeZoom <= ZoomMin)
			{
				cumulativeZoom = ZoomMin;
			} else {
				transform.position += transform.forward * Zoom;
			}
		}

		// Editor only: Jump plus C logs the local poses, offset and zoom, which match the useInit
		// fields and the fields of CheckpointStats.
		if(Input.GetButton("Jump") && Input.GetKeyDown(KeyCode.C) && Application.isEditor)
		{
			Debug.Log("Position: " + transform.localPosition);
			Debug.Log("Rotation: " + transform.localRotation);
			Debug.Log("VerticalOffset: " + verticalOffset);
			Debug.Log("CumulativeZoom: " + cumulativeZoom);

			Debug.Log("FocusPosition: " + CameraFocus.transform.localPosition);
			Debug.Log("FocusRotation: " + CameraFocus.transform.localRotation);
		}
	}

	public void DisableControls()
	{
		disableControls = true;
	}

	public void EnableControls()
	{
		disableControls = false;
	}
}
