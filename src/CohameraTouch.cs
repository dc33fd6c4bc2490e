/*
 * Single-pointer variant of Cohamera. While Fire1 is held, mouse motion is turned into pixel
 * deltas from a stored reference point, and on-screen toggles choose whether a drag moves the
 * focus, orbits or zooms. Start repeats Cohamera's setup, the Controls.cfg parsing and the plane
 * rectangle, and also hides the cursor. With ButtonCameraControl set, drag handling and toggles
 * are skipped and the public ZoomInButton and ZoomOutButton steps remain. An open Time_GUI canvas
 * disables the toggles.
 */
using UnityEngine;

public class CohameraTouch : MonoBehaviour {
	Time_GUI tGUI;
	public GUISkin mainGuiskin;
	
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
	float scrollZoom;

	public bool disableControls;

	/// <summary>
	/// Orbiting is the drag mode at start, and the mode setters keep at most one of the three flags
	/// true.
	/// </summary>
	bool rotateMode = true;
	Vector3 mouseDownPos = new Vector3();
	/// <summary>
	/// This is the reference point for drag deltas; each active mode branch moves it to the current
	/// mouse position after reading.
	/// </summary>
	Vector3 mousePosLastFrame = new Vector3();
	bool moveMode;
	bool zoomMode;
	
	public Collider CameraPlane;
	private Rect CameraArea;

	public bool useInit;
	public Vector3 initFocusPosition;
	public Quaternion initFocusRotation;
	public Vector3 initCameraPosition;
	public Quaternion initCameraRotation;
	public float initVerticalOffset;
	public float initCumulativeZoom;

	public bool ButtonCameraControl;
	public Vector2 controlsPosition;
	public Texture2D ccForward;
	public Texture2D ccBack;
	public Texture2D ccLeft;
	public Texture2D ccRight;
	public Texture2D ccRotUp;
	public Texture2D ccRotDown;
	public Texture2D ccRotLeft;
	public Texture2D ccRotRight;
	public Texture2D ccZoomIn;
	public Texture2D ccZoomOut;

	void Start()
	{
		tGUI = FindObjectOfType(typeof(Time_GUI)) as Time_GUI;
		Screen.showCursor = false;
		transform.parent = CameraFocus.transform;
		verticalOffset = 100;
		cumulativeZoom = ZoomMax / 2;
		scrollZoom = cumulativeZoom;

		if(useInit)
		{
			CameraFocus.transform.localPosition = initFocusPosition;
			CameraFocus.transform.localRotation = initFocusRotation;
			verticalOffset = initVerticalOffset;
			cumulativeZoom = initCumulativeZoom;
			transform.localPosition = initCameraPosition;
			transform.localRotation = initCameraRotation;
		}
		
		// Same four-line key=value format and parsing as Cohamera's Controls.cfg.
		if(System.IO.File.Exists(Application.dataPath + "/Controls.cfg"))
		{
			// The added newline ends the last line too, as the parsing below expects of each line.
			string config = System.IO.File.ReadAllText(Application.dataPath + "/Controls.cfg") + "\n";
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
		
		zMax = CameraPlane.transform.position.z + (CameraPlane.collider.bounds.size.z/2);
		zMin = CameraPlane.transform.position.z - (CameraPlane.collider.bounds.size.z/2);
		xMax = CameraPlane.transform.position.x + (CameraPlane.collider.bounds.size.x/2);
		xMin = CameraPlane.transform.position.x - (CameraPlane.collider.bounds.size.x/2);
		
		CameraArea = new Rect(xMin, zMin, xMax-xMin, zMax-zMin);
	}
	
	void Update()
	{
		// With ButtonCameraControl set, dragging does nothing; only the editor logging below and
		// the public zoom buttons act.
		if (!ButtonCameraControl) 
		{
			if(Input.GetButtonDown("Fire1"))
			{
				// Resetting the reference on the press makes the first drag delta start from the
				// click point, not from where the previous drag ended.
				mousePosLastFrame = Input.mousePosition;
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

			if(Input.GetButton("Fire1") && !disableControls && moveMode)
			{	
				// Deltas are screen pixels and are not scaled by deltaTime. A 10-pixel drag right
				// at HorizontalSensitivity 0.5 moves the focus 5 units along its forward, then
				// vertical drag moves it along its left, with each step clamped to the plane area.
				float unifyXAxis = AxisReplaceX();
				float unifyYAxis = AxisReplaceY();
				mousePosLastFrame = Input.mousePosition;

				Vector3 newCameraFocusPosition = CameraFocus.transform.position + CameraFocus.transform.forward * unifyXAxis * HorizontalSensitivity;
				newCameraFocusPosition.z = Mathf.Clamp(newCameraFocusPosition.z, CameraArea.yMin, CameraArea.yMax);
				newCameraFocusPosition.x = Mathf.Clamp(newCameraFocusPosition.x, CameraArea.xMin, CameraArea.xMax);
				CameraFocus.transform.position = (newCameraFocusPosition);
				newCameraFocusPosition = CameraFocus.transform.position + -CameraFocus.transform.right * unifyYAxis * VerticalSensitivity;
				newCameraFocusPosition.z = Mathf.Clamp(newCameraFocusPosition.z, CameraArea.yMin, CameraArea.yMax);
				newCameraFocusPosition.x = Mathf.Clamp(newCameraFocusPosition.x, CameraArea.xMin, CameraArea.xMax);
				CameraFocus.transform.position = newCameraFocusPosition;
			}

			if(Input.GetButton("Fire1") && !disableControls && rotateMode)
			{

				float unifyXAxis = AxisReplaceX();
				float unifyYAxis = AxisReplaceY();
				mousePosLastFrame = Input.mousePosition;

				// Same pitch pinning as Cohamera, driven by pixels: 4 pixels right at sensitivity
				// 0.5 yaws the focus 2 degrees.
				HorizontalRotation = unifyXAxis * HorizontalSensitivity;
				if(invertMouse)
				{
					VerticalRotation = -unifyYAxis * VerticalSensitivity;
				} else {
					VerticalRotation = unifyYAxis * VerticalSensitivity;
				}

				verticalOffset -= VerticalRotation;
				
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

			if(Input.GetButton("Fire1") && !disableControls && zoomMode)
			{
				float unifyYAxis = AxisReplaceY();

				mousePosLastFrame = Input.mousePosition;
				
				// Dragging up moves the camera forward and lowers cumulativeZoom by the same
				// amount, pinned at ZoomMin and ZoomMax with no move on that frame.
				Zoom = ZoomSensitivity * unifyYAxis;
				cumulativeZoom += ZoomSensitivity * -unifyYAxis;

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
		}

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

	/// <summary>
	/// Pixel change since mousePosLastFrame, used in place of an input axis.
	/// </summary>
	float AxisReplaceX()
	{
		return (Input.mousePosition - mousePosLastFrame).x;
	}
	
	float AxisReplaceY()
	{
		return (Input.mousePosition - mousePosLastFrame).y;
	}

	/// <summary>
	/// Turning one mode on clears the other two; turning it off leaves all three off, and dragging
	/// then does nothing until a toggle is chosen again.
	/// </summary>
	void MoveMode(bool newvalue)
	{
		if(newvalue)
		{
			rotateMode = false;
			zoomMode = false;
		}
		moveMode = newvalue;
	}

	void RotateMode(bool newvalue)
	{
		if(newvalue)
		{
			moveMode = false;
			zoomMode = false;
		}
		rotateMode = newvalue;
	}

	void ZoomMode(bool newvalue)
	{
		if(newvalue)
		{
			moveMode = false;
			rotateMode = false;
		}
		zoomMode = newvalue;
	}

	void OnGUI()
	{
		GUI.skin = mainGuiskin;
		if(tGUI.PreexistingCanvas())
		{
			GUI.enabled = false; 
		} else {
			GUI.enabled = true; 
		}

		if(!ButtonCameraControl)
		{
			// Each toggle's state goes through its setter on every GUI event, and a click on an
			// unselected toggle returns true, so its setter clears the others. The toggles are
			// stacked at the right edge around mid-height.
			MoveMode(GUI.Toggle(new Rect(Screen.width - 120, (Screen.height/2) - 120, 110, 50), moveMode, "Flytta", "Button"));
			RotateMode(GUI.Toggle(new Rect(Screen.width - 120, (Screen.height/2) - 60, 110, 50), rotateMode, "Rotera", "Button"));
			ZoomMode(GUI.Toggle(new Rect(Screen.width - 120, (Screen.height/2), 110, 50), zoomMode, "Zooma", "Button"));
		}
	}

	/// <summary>
	/// Fixed step of ZoomSensitivity times 0.015 per call, so sensitivity 100 gives 1.5 units
	/// forward, with the same pinning; it does not check disableControls or the mode flags.
	/// </summary>
	public void ZoomInButton()
	{
		Zoom = ZoomSensitivity * 0.015f;
		cumulativeZoom -= ZoomSensitivity * 0.015f;
		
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

	/// <summary>
	/// Mirror of ZoomInButton: moves back and raises cumulativeZoom by the same step.
	/// </summary>
	public void ZoomOutButton()
	{
		Zoom = ZoomSensitivity * -0.015f;
		cumulativeZoom += ZoomSensitivity * 0.015f;
		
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

	/// <summary>
	/// This flag gates all three drag modes in Update.
	/// </summary>
	public void DisableControls()
	{
		disableControls = true;
	}

	public void EnableControls()
	{
		disableControls = false;
	}
}
