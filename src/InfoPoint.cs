/*
 * Clicking this object's collider opens its canvas through Time_GUI unless another canvas is open;
 * Update notices when the canvas is disabled and reports the close.
 */
using UnityEngine;

public class InfoPoint : MonoBehaviour {
	public Canvas pointCanvas;
	public Time_GUI tGUI;
	bool activeCanvas = false;

	// Use this for initialization
	void Start () {
		tGUI = FindObjectOfType(typeof(Time_GUI)) as Time_GUI;
	}
	
	// Update is called once per frame
	void Update () {
		bool currentCanvas = pointCanvas.enabled;
		if(activeCanvas == true)
		{
			if(currentCanvas == false)
			{
				tGUI.CloseCanvas();
				activeCanvas = false;
			}
		}
	}

	void OnMouseDown()
	{
		if(!tGUI.PreexistingCanvas()){
			pointCanvas.enabled = true;
			activeCanvas = true;
			tGUI.OpenCanvas(pointCanvas);
			// Zeroes input axes and buttons for a frame, so other Update code does not also read
			// the opening click.
			Input.ResetInputAxes();
		}
	}
}
