/*
 * Checks the hospital scene's camera scripts by feeding Run lines of scripted input (press,
 * release, axis, mouse, click, call, wait) and then reading the positions, rotations and fields
 * that result. Each test starts with ToHospital, so it begins from a freshly loaded scene. The
 * tests cover the orbit rig under "Main Camera" and "CameraFocus", the touch rig under
 * "TouchFocus", checkpoint flights, the free-look and edge cameras, a billboard sign and the
 * render-texture copy. Vector3 asserts rely on the stub's == tolerance of 1e-5.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CameraTests : Play {
	/// <summary>
	/// Each use calls Get again rather than caching, so the properties reach the live components
	/// even after a test calls ToHospital a second time.
	/// </summary>
	Cohamera Orbit { get { return Get<Cohamera> ("Main Camera"); } }
	CohameraTouch Touch { get { return Get<CohameraTouch> ("TouchCamera"); } }

	static Vector3 Position (string name) {
		return GameObject.Find (name).transform.position;
	}

	[Fact]
	public void OrbitCameraMovesTheFocusFiveTimesAsFarWithShiftWithinThePlane () {
		ToHospital ();
		Run ("press Horizontal", "axis Horizontal 1", "wait 1");
		// One second at Horizontal 1 moves the focus to about z = -10, which matches the
		// MovementSpeed of 10 that the Controls.cfg test reads.
		Assert.InRange (Position ("CameraFocus").z, -11, -9);
		Run ("axis Horizontal 0", "press Shift", "press Vertical", "axis Vertical 1", "wait 0.5");
		// Vertical 1 with Shift held for 0.5 s puts x near 25, that is 0.5 × 50, which is five
		// times the unshifted 10 per second.
		Assert.InRange (Position ("CameraFocus").x, 24, 28);
		Run ("wait 2");
		// Two more seconds at 50 per second would carry x to about 125, yet the assert fixes it at
		// 50 to three decimals, so the focus is held at that point.
		Assert.Equal (50, Position ("CameraFocus").x, 3);
	}

	[Fact]
	public void OrbitCameraKeepsPitchAndZoomWithinTheirLimits () {
		ToHospital ();
		Vector3 start = Position ("Main Camera");
		// Holding Fire2 lets Mouse Y change the pitch. Half a second at 10 is enough to clamp
		// verticalOffset at VerticalMin.
		Run ("press Fire2", "axis Mouse Y 10", "wait 0.5");
		Assert.Equal (Orbit.VerticalMin, Orbit.verticalOffset);
		Run ("axis Mouse Y 0", "axis Mouse X 10", "wait 0.1");
		// The quaternions are compared as strings because the stub Quaternion has no == operator.
		// At one decimal place, the yaw that Mouse X adds already shows.
		Assert.NotEqual (Quaternion.identity.ToString (), GameObject.Find ("CameraFocus").transform.rotation.ToString ());
		Orbit.invertMouse = true;
		// The same positive Mouse Y now drives the pitch to the opposite limit, which shows that
		// invertMouse flips the sign.
		Run ("axis Mouse X 0", "axis Mouse Y 10", "wait 1");
		Assert.Equal (Orbit.VerticalMax, Orbit.verticalOffset);
		Run ("release Fire2", "axis Zoom -1", "wait 2");
		Assert.Equal (Orbit.ZoomMax, Orbit.cumulativeZoom);
		float far = Vector3.Distance (Position ("Main Camera"), Position ("CameraFocus"));
		// After two seconds of Zoom -1 have reached ZoomMax, a tenth of a second of Zoom 1 must
		// already bring the camera nearer the focus. Two more seconds then clamp the zoom at
		// ZoomMin.
		Run ("axis Zoom 1", "wait 0.1");
		Assert.True (Vector3.Distance (Position ("Main Camera"), Position ("CameraFocus")) < far);
		Run ("wait 2");
		Assert.Equal (Orbit.ZoomMin, Orbit.cumulativeZoom);
	}

	[Fact]
	public void HoldingFire1TurnsTheOrbitControlsOff () {
		ToHospital ();
		// With Fire1 held, neither the Horizontal axis nor Zoom takes effect: the focus stays at
		// the origin and cumulativeZoom keeps its value of 50.
		Run ("mouse 100 600", "press Fire1", "press Horizontal", "axis Horizontal 1", "axis Zoom 1", "wait 0.5");
		Assert.Equal (new Vector3 (), Position ("CameraFocus"));
		Assert.Equal (50, Orbit.cumulativeZoom);
		Run ("release Fire1", "wait 0.5");
		// The Horizontal axis is still at 1, so releasing Fire1 alone is enough to start the focus
		// moving.
		Assert.NotEqual (new Vector3 (), Position ("CameraFocus"));
	}

	[Fact]
	public void ControlsCfgSetsTheControlsAndWithoutItTheInspectorValuesStay () {
		ToHospital ();
		// Under the default data path, the orbit and touch values equal those that the
		// Controls.cfg written below sets.
		Assert.Equal (new float[] { 10, 2, 2, 5 }, new[] { Orbit.MovementSpeed, Orbit.VerticalSensitivity, Orbit.HorizontalSensitivity, Orbit.ZoomSensitivity });
		Assert.Equal (5, Touch.ZoomSensitivity);
		Application.dataPath = "/nonexistent";
		// Going to the map and back reloads the hospital scene, so the controls are read again
		// from the new dataPath.
		Run ("call GUI ToMap");
		ToHospital ();
		// With no file at the path, these values are the ones left in place, and invertMouse stays
		// off.
		Assert.Equal (new float[] { 20, 3, 3, 4 }, new[] { Orbit.MovementSpeed, Orbit.VerticalSensitivity, Orbit.HorizontalSensitivity, Orbit.ZoomSensitivity });
		Assert.False (Orbit.invertMouse);
		// A last line with no newline is read as the others are.
		Application.dataPath = Directory.CreateTempSubdirectory ().FullName;
		File.WriteAllText (Application.dataPath + "/Controls.cfg", "MovementSpeed=10\nMouseSensitivity=2\nZoomSensitivity=5\nInvertMouse=true");
		Run ("call GUI ToMap");
		ToHospital ();
		// InvertMouse=true stands on the last line, and it reaches both the orbit and the touch
		// script.
		Assert.True (Orbit.invertMouse && Touch.invertMouse);
		Run ("press Horizontal", "axis Horizontal 1", "wait 1");
		// Here z near -10 after one second shows that the file's MovementSpeed of 10 replaced the
		// 20 seen without a file, which would give about -20.
		Assert.InRange (Position ("CameraFocus").z, -11, -9);
	}

	[Fact]
	public void TouchTogglesKeepAtMostOneModeOn () {
		ToHospital ();
		// The toggles stand at x 959: y 289 is "Flytta", 349 the rotate toggle and 409 "Zooma", as
		// the drag test uses them.
		Run ("click 959 289", "wait 0.1");
		string shown = Run ("show");
		Assert.Contains ("\"Flytta\" on", shown);
		Assert.Contains ("\"Rotera\" off", shown);
		// The first click on "Zooma" turns "Flytta" off, and the second turns "Zooma" itself off
		// again, so all three end up off.
		Run ("click 959 409", "click 959 409", "wait 0.1");
		shown = Run ("show");
		Assert.Contains ("\"Flytta\" off", shown);
		Assert.Contains ("\"Zooma\" off", shown);
		Assert.Contains ("\"Rotera\" off", shown);
	}

	[Fact]
	public void TouchDragMovesTurnsAndZoomsTheRigWithinItsLimits () {
		ToHospital ();
		// Dragging 5 pixels to the right moves the touch focus to z = 15. At that rate, the
		// 100-pixel drag that follows would pass 50, yet z stops at 50.
		Run ("click 959 289", "mouse 500 400", "press Fire1", "mouse 505 400");
		Assert.Equal (15, Position ("TouchFocus").z, 3);
		Run ("mouse 600 400", "release Fire1");
		Assert.Equal (50, Position ("TouchFocus").z, 3);
		// With the rotate toggle on, a 100-pixel upward drag pins verticalOffset at VerticalMin.
		Run ("click 959 349", "mouse 500 400", "press Fire1", "mouse 500 300", "release Fire1");
		Assert.Equal (Touch.VerticalMin, Touch.verticalOffset);
		// With "Zooma" on, a 2-pixel upward drag already sets cumulativeZoom to 40, and the longer
		// drag then clamps it at ZoomMin.
		Run ("click 959 409", "mouse 500 400", "press Fire1", "mouse 500 398");
		Assert.Equal (40, Touch.cumulativeZoom, 3);
		Run ("mouse 500 300", "release Fire1");
		Assert.Equal (Touch.ZoomMin, Touch.cumulativeZoom);
		// One zoom-out button step lifts the zoom to 10.075. Two zoom-in steps then come back to
		// ZoomMin and go no lower.
		Run ("call TouchCamera ZoomOutButton");
		Assert.Equal (10.075f, Touch.cumulativeZoom, 3);
		Run ("call TouchCamera ZoomInButton", "call TouchCamera ZoomInButton");
		Assert.Equal (Touch.ZoomMin, Touch.cumulativeZoom);
	}

	[Fact]
	public void AnOpenInfoPanelDisablesTheTouchToggles () {
		ToHospital ();
		// The click at the screen point 512, 384 opens the info panel, as HospitalTests shows.
		Run ("click 512 384");
		Assert.Contains ("\"Flytta\" disabled off", Run ("show"));
	}

	[Fact]
	public void ACheckpointButtonFliesTheCameraThereAndHandsOverOffsetAndZoom () {
		ToHospital ();
		Assert.Equal (new Vector3 (0, 10, -20), Position ("Entre"));
		// The button at 744, 35 is the "Entre" checkpoint, whose object stands at (0, 10, -20). It
		// stays disabled while the flight lasts.
		Run ("click 744 35", "wait 1");
		Assert.Contains ("\"Entre\" disabled", Run ("show"));
		// At one second in, the focus is partway toward x = -10 and the pitch reads 100.
		Assert.InRange (Position ("CameraFocus").x, -9.99f, -1);
		Assert.Equal (100, Orbit.verticalOffset);
		Run ("wait 1.1");
		// By 2.1 s the focus has arrived at (-10, 0, 0), the camera sits at the checkpoint's local
		// offset, and both rigs have taken pitch 80 and zoom 30.
		Assert.Equal (new Vector3 (-10, 0, 0), Position ("CameraFocus"));
		Assert.Equal (new Vector3 (0, 10, -20), GameObject.Find ("Main Camera").transform.localPosition);
		Assert.Equal (new[] { 80f, 30, 80, 30 }, new[] { Orbit.verticalOffset, Orbit.cumulativeZoom, Touch.verticalOffset, Touch.cumulativeZoom });
		Assert.DoesNotContain ("\"Entre\" disabled", Run ("show"));
	}

	[Fact]
	public void FreeLookTurnsItsCameraWhileFire1IsHeld () {
		ToHospital ();
		Transform look = GameObject.Find ("FreeLookCamera").transform;
		// Mouse X alone leaves the free-look camera facing +z, and only with Fire1 held does it
		// turn. Its position stays the same either way.
		Run ("axis Mouse X 5", "wait 0.1");
		Assert.Equal (Vector3.forward, look.forward);
		Run ("press Fire1", "wait 0.1");
		Assert.NotEqual (Vector3.forward, look.forward);
		Assert.Equal (new Vector3 (0, 10, -20), look.position);
	}

	[Fact]
	public void EdgeCameraKeepsToTheMainCamerasPose () {
		ToHospital ();
		Run ("press Horizontal", "axis Horizontal 1", "wait 0.5");
		// After half a second of movement, the edge camera has the main camera's position and
		// facing.
		Assert.Equal (Position ("Main Camera"), Position ("EdgeCamera"));
		Assert.Equal (GameObject.Find ("Main Camera").transform.forward, GameObject.Find ("EdgeCamera").transform.forward);
	}

	[Fact]
	public void ABillboardFacesEachCameraThatRendersIt () {
		ToHospital ();
		Transform sign = GameObject.Find ("Sign").transform;
		// The sign points its own up axis, not its forward axis, at the camera, and once the
		// free-look camera is disabled it turns toward the edge camera instead.
		Assert.Equal ((Position ("FreeLookCamera") - sign.position).normalized, sign.rotation * Vector3.up);
		GameObject.Find ("FreeLookCamera").camera.enabled = false;
		Run ("wait 0.1");
		Assert.Equal ((Position ("EdgeCamera") - sign.position).normalized, sign.rotation * Vector3.up);
	}

	[Fact]
	public void CopyToScreenRTCopiesTheImageWhenTheFormatsAgree () {
		ToHospital ();
		Camera main = Camera.main;
		main.targetTexture = new RenderTexture (Screen.width, Screen.height, 24);
		Run ("wait 0.1");
		// After one frame, the background color has been copied into the active render texture,
		// and the camera's own target holds the same color.
		Assert.Equal (main.backgroundColor, RenderTexture.active.pixels [0]);
		Assert.Equal (main.backgroundColor, main.targetTexture.pixels [7]);
		// Setting the active texture to ARGBHalf, against the target's default format, makes the
		// copy log an error and leave the active texture at the zero Color, while the camera's
		// target is still filled.
		RenderTexture.active = new RenderTexture (Screen.width, Screen.height, 24, RenderTextureFormat.ARGBHalf);
		main.targetTexture = new RenderTexture (Screen.width, Screen.height, 24);
		Assert.Contains ("Cant resolve texture, because of different formats!", Log ("wait 0.1"));
		Assert.Equal (new Color (), RenderTexture.active.pixels [0]);
		Assert.Equal (main.backgroundColor, main.targetTexture.pixels [0]);
	}
}
