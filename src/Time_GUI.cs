/*
 * Draws the immediate mode controls on every OnGUI pass. Two toggles recolour the current state's
 * marked objects. A row of timeline buttons, one for each entry in states, either changes
 * AnimationControl's state or, in guide mode, tweens the camera to that index's guide camera. All
 * controls are greyed and disabled while a transition runs or while a canvas is recorded as open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Time_GUI : MonoBehaviour
{
		public AnimationControl animControl;
		public GUISkin mainSkin;
		public GUISkin activeSkin;
		public GUISkin arrowbutton;
		public GUISkin arrowactive;
		public GUIStyle destructionButton;
		public GUIStyle constructedButton;
		public string[] states;		
		public GUIStyle timelineMarker;
		public Texture2D guideModeButton;
		public TweenCameraDASC tweenCam;
		public Camera mainCam;
		private Canvas openCanvas;
		private bool newBuilt;
		private bool underdestruction;

		void Start ()
		{
		}

		void Update ()
		{
				// Releasing Fire1 hides the open canvas but keeps the reference, so the GUI stays
				// disabled until CloseCanvas clears it.
				if (Input.GetButtonUp ("Fire1") && openCanvas != null) {
						openCanvas.enabled = false;
				}
		}
	
		void OnGUI ()
		{
				GUI.skin = mainSkin;
		
				if (animControl.IsBusy () || PreexistingCanvas () != null) {
						GUI.enabled = false;
						GUI.color = new Color (.2f, .2f, .2f);
				} else {
						GUI.enabled = true;
						GUI.color = new Color (1, 1, 1, 1);
				}

				GUI.Box (new Rect (Screen.width - 125, Screen.height / 2 - 260, 120, 315), "");
		
				// Comparing with the previous value makes the recolour run only on the pass where
				// the toggle flips, not on every frame.
				bool oldVal = newBuilt;
				newBuilt = GUI.Toggle (new Rect (Screen.width - 120, Screen.height / 2 - 255, 110, 50), newBuilt, "Nybyggda", constructedButton);
		
				if (oldVal != newBuilt) {
						if (newBuilt) {
								animControl.Colorize (animControl.Months [animControl.GetCurrentState ()].greenObjects, animControl.newbbuiltColor);
						} else {
								animControl.Colorize (animControl.Months [animControl.GetCurrentState ()].greenObjects, animControl.normalColor);
						}
				}
		
				oldVal = underdestruction;
				underdestruction = GUI.Toggle (new Rect (Screen.width - 120, Screen.height / 2 - 195, 110, 50), underdestruction, "Rivs", destructionButton);
		
				if (oldVal != underdestruction) {
						if (underdestruction) {
								animControl.Colorize (animControl.Months [animControl.GetCurrentState ()].redObjects, animControl.razingColor);
						} else {
								animControl.Colorize (animControl.Months [animControl.GetCurrentState ()].redObjects, animControl.normalColor);
						}
				}
		
				GUI.skin = arrowbutton;
		
				GUI.Box (new Rect (Screen.width / 2 - 350, Screen.height - 80, 750, 72), "");
		
				GUILayout.BeginArea (new Rect (Screen.width / 2 - 350, Screen.height - 80, Screen.width - 270, Screen.height + 100));		
				GUILayout.BeginHorizontal ();
				// Each button's index is also used as a Months index, so states and Months line up
				// by position.
				for (int i = 0; i < states.Length; i++) {
						if (i == animControl.GetCurrentState ()) {
								GUI.skin = arrowactive;
						} else {
								GUI.skin = arrowbutton;
						}					
			
						if (GUILayout.Button ("", GUILayout.Width (150), GUILayout.Height (72))) {
								// Both branches record the stage, but only outside guide mode does
								// the scene itself change state.
								if (animControl.GetGuideMode ()) {
										animControl.SetCurrentStage (i);
										tweenCam.Tween (Camera.main, animControl.GetGuideByIndex (i), i);
								} else {
										animControl.SetCurrentStage (i);
										animControl.ChangeStateTo (i);
								}
						}
				}
		
				GUI.skin = mainSkin;
		
				GUILayout.EndHorizontal ();
				GUILayout.EndArea ();
		
				// The marker's x is Screen.width / 2 - 360 plus 150 per state index, matching the
				// 150 pixel buttons; at a width of 1280 and state 2 it sits at 580.
				GUI.Box (new Rect (Screen.width / 2 - 360 + animControl.GetCurrentState () * 150, Screen.height - 50, 120, 30), "", timelineMarker);
		
				// Reset so GUI code that runs later is not left disabled.
				GUI.enabled = true;
		}
	
		public void OpenCanvas (Canvas open)
		{
				// Button components under this object stay disabled while the canvas is open, and
				// CloseCanvas enables them again.
				openCanvas = open;
		
				Button[] buttons = gameObject.GetComponentsInChildren<Button>();
		
				foreach (Button b in buttons) {
						b.enabled = false;
				}
		}

		public void CloseCanvas ()
		{
				openCanvas = null;
			
				Button[] buttons = gameObject.GetComponentsInChildren<Button>();
			
				foreach (Button b in buttons) {
						b.enabled = true;
				}
		}
	
		public Canvas PreexistingCanvas ()
		{
				return openCanvas;
		}

		public bool ShowingNewbuilt ()
		{
				return newBuilt;
		}

		public bool ShowDestructing ()
		{
				return underdestruction;
		}

		public void ToMap ()
		{
				// Loads the scene at build index 0.
				Application.LoadLevel (0);
		}
}
