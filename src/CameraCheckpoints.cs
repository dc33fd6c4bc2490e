/*
 * Offers one button per checkpoint transform and, on a click, flies this camera object and the
 * Cohamera focus object to the checkpoint's stored poses. ZoomToCheckPoint records the source and
 * target transforms and builds a temporary focus target from the checkpoint's CheckpointStats.
 * Update then advances Progress by deltaTime/TweenTime and blends toward those targets. The
 * buttons stay disabled while Progress is nonzero or Time_GUI reports an open canvas.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraCheckpoints : MonoBehaviour {
	public GUISkin mainSkin;
	public List<Transform> checkPoints;
	public float TweenTime;
	float Progress;
	bool tweening;

	Transform SourcePos;
	Transform TargetPos;
	Transform FocusSourcePos;
	Transform FocusTargetPos;

	Cohamera cameraScript;
	CohameraTouch cameraScript_touch;
	Time_GUI guiScript;

	// Use this for initialization
	void Start () {
		cameraScript = FindObjectOfType(typeof(Cohamera)) as Cohamera;
		cameraScript_touch = FindObjectOfType(typeof(CohameraTouch)) as CohameraTouch;
		guiScript = FindObjectOfType(typeof(Time_GUI)) as Time_GUI;
	}
	
	// Update is called once per frame
	void Update () {
		if(tweening)
		{
			Progress += Time.deltaTime / TweenTime;
			// Logistic curve in Progress: Alpha is about 1 at Progress 0, 0.5 at 0.5 and about
			// 0.00005 at 1, so Beta eases from 0 to nearly 1 along an S-shape.
			float Alpha = 1/(1+Mathf.Pow(2.71828f, (Progress * 20) - 10));
			float Beta = 1 - Alpha;

			// SourcePos is this transform itself, and FocusSourcePos is the focus transform
			// itself, so each frame blends from the current pose rather than from the pose at the
			// click.
			transform.localPosition = (SourcePos.localPosition * Alpha) + (TargetPos.position * Beta);

			transform.localRotation = Quaternion.Slerp(SourcePos.localRotation, TargetPos.rotation, Beta);

			cameraScript.CameraFocus.transform.position = (FocusSourcePos.localPosition * Alpha) + (FocusTargetPos.position * Beta);

			cameraScript.CameraFocus.transform.localRotation = Quaternion.Slerp(FocusSourcePos.localRotation, FocusTargetPos.rotation, Beta);

			// Both camera scripts take the checkpoint's offset and zoom so their pitch and zoom
			// clamps start from the new pose; every checkpoint must carry a CheckpointStats.
			if(Progress >= 1)
			{
				Progress = 0;
				tweening = false;
				CheckpointStats stats = TargetPos.gameObject.GetComponent<CheckpointStats>();
				cameraScript.verticalOffset = stats.verticalOffset;
				cameraScript.cumulativeZoom = stats.cumulativeZoom;
				cameraScript_touch.verticalOffset = stats.verticalOffset;
				cameraScript_touch.cumulativeZoom = stats.cumulativeZoom;
				Destroy(FocusTargetPos.gameObject);
			}
		}
	}

	void OnGUI()
	{
		GUI.skin = mainSkin;
		if(Progress != 0 || guiScript.PreexistingCanvas())
		{
			GUI.enabled = false; 
			GUI.color = new Color(0.2f, 0.2f, 0.2f);
		} else {
			GUI.enabled = true; 
			GUI.color = new Color(1f, 1f, 1f);
		}
		// Box and buttons are right-aligned at 110 pixels per checkpoint: with 3 checkpoints on a
		// 1280-wide screen the buttons start at x 950, 1060 and 1170.
		GUI.Box(new Rect(Screen.width - checkPoints.Count * 110 - 5, 5, checkPoints.Count * 110, 60), "");
		for(int i = 0; i < checkPoints.Count; i++)
		{
			if(GUI.Button(new Rect(Screen.width - checkPoints.Count * 110 + (i * 110), 10, 100, 50), checkPoints[i].name))
			{
				ZoomToCheckPoint(checkPoints[i]);
			}
		}
	}

	void ZoomToCheckPoint(Transform zoomTo)
	{
		SourcePos = transform;
		TargetPos = zoomTo;

		// A new object is made per flight only to hold the focus target pose; arrival destroys it.
		GameObject focusTarget = new GameObject();
		focusTarget.transform.position = TargetPos.gameObject.GetComponent<CheckpointStats>().focusPosition;
		focusTarget.transform.rotation = TargetPos.gameObject.GetComponent<CheckpointStats>().focusRotation;

		FocusSourcePos = cameraScript.CameraFocus.transform;
		FocusTargetPos = focusTarget.transform;

		tweening = true;
	}
}
