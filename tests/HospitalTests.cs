/*
 * Checks AnimationControl's staged building changes in the hospital scene, using scripted clicks
 * on the timeline at y 724 (x 237, 387 and 537 for stages 0, 1 and 2) and timed waits. After each
 * wait, the tests read animation clip states, renderer visibility, material alpha and shader
 * names, and whether the control is busy. Further tests cover the highlight toggles, guide mode,
 * materialize blocking, isolated events, info points that lock the GUI, and the switch to the map.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HospitalTests : Play {
	AnimationControl Control { get { return Get<AnimationControl> ("AnimationControl"); } }

	/// <summary>
	/// Looks up the animation state of one clip on the named building's Animation.
	/// </summary>
	static AnimationState State (string building, string clip) {
		return Get<Animation> (building) [clip];
	}

	/// <summary>
	/// Reads the renderer's per-object materials, not the shared ones, at the given index.
	/// </summary>
	static Material Material (string name, int index) {
		return Get<Renderer> (name).materials [index];
	}

	[Fact]
	public void TimelineClickMovesTheStageOn () {
		ToHospital ();
		// The timeline highlight box is 120 wide: at x 152 it covers the stage 0 button at 237,
		// and after the stage 1 click it has moved 150 pixels to x 302, the same spacing as the
		// buttons.
		Assert.Contains ("Box (x:152, y:718, width:120, height:30)", Run ("show"));
		Run ("click 387 724");
		Assert.Equal (1, Control.GetCurrentState ());
		Assert.Contains ("Box (x:302, y:718, width:120, height:30)", Run ("show"));
	}

	[Fact]
	public void TheStartShowsStageZero () {
		ToHospital ();
		Assert.True (State ("Clinic", "idle").enabled);
		Assert.False (State ("OldWing", "intro").enabled);
		Assert.True (State ("Tower", "intro").enabled);
		// Tower's intro is enabled but paused at time 0 with speed 0, so it is set up and waiting.
		Assert.Equal (0, State ("Tower", "intro").time);
		Assert.Equal (0, State ("Tower", "intro").speed);
		Assert.True (Get<Renderer> ("Fence").enabled);
		Assert.False (Get<Renderer> ("Crane").enabled);
		Assert.False (Get<Renderer> ("CraneArm").enabled);
		Assert.Equal (1, Material ("Tent", 0).color.a);
		// Scaffold starts invisible, with alpha 0 and a transparent shader.
		Assert.Equal (0, Material ("Scaffold", 0).color.a);
		Assert.Equal ("Transparent/VertexLit", Material ("Scaffold", 0).shader.name);
	}

	// Stage 1 runs its order: outros, then intros, then pops, fades and the blocked materialize.
	[Fact]
	public void AStageChangeWalksItsEventOrderStepByStep () {
		ToHospital ();
		Run ("click 387 724", "wait 0.1");
		Assert.True (Control.IsBusy ());
		Assert.True (State ("OldWing", "outro").enabled);
		// At 0.1 s, OldWing's outro is playing, while NewWing's intro is held at speed 0 until the
		// outro is done.
		Assert.Equal (0, State ("NewWing", "intro").speed);
		Assert.Contains ("Toggle (x:904, y:129, width:110, height:50) \"Nybyggda\" disabled off", Run ("show"));
		// The stage 2 click arrives while the control is busy. At 2.0 s the state still reads 1,
		// and the stage 1 steps go on.
		Run ("click 537 724", "wait 1.9");
		Assert.Equal (1, Control.GetCurrentState ());
		Assert.True (State ("NewWing", "intro").enabled);
		Assert.Equal (1, State ("NewWing", "intro").speed);
		Assert.False (Get<Renderer> ("Crane").enabled);
		Run ("wait 2");
		Assert.True (State ("NewWing", "idle").enabled);
		// At 4 s, the intro has given way to idle and the crane pieces have popped into view,
		// while Tent is still part-way through its fade.
		Assert.True (Get<Renderer> ("Crane").enabled);
		Assert.True (Get<Renderer> ("CraneArm").enabled);
		Assert.True (Get<Renderer> ("Fence").enabled);
		Assert.InRange (Material ("Tent", 0).color.a, 0.01f, 1);
		Assert.True (Control.IsBusy ());
		Run ("wait 1");
		Assert.Equal (0, Material ("Tent", 0).color.a);
		Assert.InRange (Material ("Scaffold", 0).color.a, 0, 0.99f);
		// At 5 s, Tent has gone and Scaffold is fading in under the transparent shader.
		Assert.Equal ("Transparent/VertexLit", Material ("Scaffold", 0).shader.name);
		Run ("wait 1");
		Assert.Equal (1, Material ("Scaffold", 0).color.a);
		// At 6 s, Scaffold is fully opaque and back on the Diffuse shader, the control is no
		// longer busy, and the toggle is enabled again.
		Assert.Equal ("Diffuse", Material ("Scaffold", 0).shader.name);
		Assert.False (Control.IsBusy ());
		Assert.Contains ("Toggle (x:904, y:129, width:110, height:50) \"Nybyggda\" off", Run ("show"));
	}

	// From stage 0 to 2 one outro is followed by two intros, and the chain waits for both.
	[Fact]
	public void IntrosCountBackBeforeTheChainGoesOn () {
		ToHospital ();
		Run ("click 537 724", "wait 2.1");
		Assert.Equal (1, State ("Tower", "intro").speed);
		Assert.True (Get<Renderer> ("Fence").enabled);
		Run ("wait 2.5");
		// At 4.6 s, the Fence has gone and Tent is mid-fade, while Scaffold has not yet begun.
		Assert.False (Get<Renderer> ("Fence").enabled);
		Assert.InRange (Material ("Tent", 0).color.a, 0.01f, 0.99f);
		Assert.Equal (0, Material ("Scaffold", 0).color.a);
	}

	[Fact]
	public void AStageWithNothingToChangeLeavesNothingBusy () {
		ToHospital ();
		// Clicking the stage that is already current starts nothing.
		Run ("click 237 724");
		Assert.False (Control.IsBusy ());
		Assert.True (State ("Clinic", "idle").enabled);
	}

	[Fact]
	public void HighlightsTintTheStagesMarkedObjects () {
		ToHospital ();
		Run ("click 959 214");
		// Only material 0 of a marked object takes the razing tint; its other material and
		// unmarked objects stay white.
		Assert.Equal (Control.razingColor, Material ("OldWing", 0).color);
		Assert.Equal (new Color (1, 1, 1, 1), Material ("OldWing", 1).color);
		Assert.Equal (new Color (1, 1, 1, 1), Material ("Clinic", 0).color);
		Run ("click 959 154");
		Assert.Contains ("\"Nybyggda\" on", Run ("show"));
		Run ("click 387 724");
		// After the change to stage 1, OldWing is back to normal, Clinic now carries the razing
		// tint and NewWing the newly built tint.
		Assert.Equal (Control.normalColor, Material ("OldWing", 0).color);
		Assert.Equal (Control.razingColor, Material ("Clinic", 0).color);
		Assert.Equal (Control.newbbuiltColor, Material ("NewWing", 0).color);
		Run ("wait 7", "click 959 214");
		// Turning the razing highlight off after the stage has settled clears Clinic's tint but
		// leaves NewWing's newly built tint in place.
		Assert.Equal (Control.normalColor, Material ("Clinic", 0).color);
		Assert.Equal (Control.newbbuiltColor, Material ("NewWing", 0).color);
	}

	[Fact]
	public void GuideModeFliesToTheStagesGuideCamera () {
		ToHospital ();
		Run ("call AnimationControl SetGuideMode true", "click 537 724");
		// In guide mode, a stage click hands the main camera to TweenCam and deactivates "Main
		// Camera".
		Assert.Equal ("TweenCam", Camera.main.name);
		Assert.False (GameObject.Find ("Main Camera").activeSelf);
		Run ("wait 1");
		Vector3 midway = GameObject.Find ("TweenCam").transform.position;
		Assert.InRange (midway.x, -1, 19);
		Run ("wait 1.1");
		// By 2.1 s, GuideCam2 has taken over. GetCurrentState still reads 0 while GetCurrentStage
		// reads 2, so the two are kept apart.
		Assert.Equal ("GuideCam2", Camera.main.name);
		Assert.False (GameObject.Find ("TweenCam").activeSelf);
		Assert.Equal (0, Control.GetCurrentState ());
		Assert.Equal (2, Control.GetCurrentStage ());
	}

	// Unblocked, stage 0 to 2 fades Brick out, then waits for GlassFacade to fade in.
	[Fact]
	public void MaterializeFadesTheMaterialsThatComeOrGo () {
		ToHospital ();
		Material brick = Get<Renderer> ("Facade").sharedMaterials [0], glass = Get<Renderer> ("Facade").sharedMaterials [1];
		Run ("call AnimationControl SetMaterializeBlock false", "click 537 724", "wait 2.5");
		// With blocking off, Brick is mid-fade at 2.5 s and Tower's intro has not started. At 3.1
		// s Brick reaches alpha 0 and only then does the intro run.
		Assert.InRange (brick.color.a, 0.01f, 0.99f);
		Assert.Equal ("Transparent/VertexLit", brick.shader.name);
		Assert.False (State ("Tower", "intro").speed > 0);
		Run ("wait 0.6");
		Assert.Equal (0, brick.color.a);
		Assert.Equal (1, State ("Tower", "intro").speed);
		Run ("wait 4.5");
		// At 7.6 s, GlassFacade is still fading in and the control stays busy until it finishes a
		// second later.
		Assert.InRange (glass.color.a, 0, 0.99f);
		Assert.True (Control.IsBusy ());
		Run ("wait 1");
		Assert.Equal (1, glass.color.a);
	}

	// Unblocked, stage 0 to 1 starts the NoWait fade of GlassFacade and goes on at once.
	[Fact]
	public void NoWaitMaterializeGoesOnAtOnce () {
		ToHospital ();
		Material glass = Get<Renderer> ("Facade").sharedMaterials [1];
		Run ("call AnimationControl SetMaterializeBlock false", "click 387 724");
		Assert.True (State ("OldWing", "outro").enabled);
		Run ("wait 6.1");
		// At 6.1 s, the control is already idle while GlassFacade is still below full alpha, and
		// the fade completes a second later.
		Assert.False (Control.IsBusy ());
		Assert.InRange (glass.color.a, 0, 0.99f);
		Run ("wait 1");
		Assert.Equal (1, glass.color.a);
	}

	[Fact]
	public void AnIsolatedEventCompletesWithoutGoingOn () {
		ToHospital ();
		Run ("call AnimationControl IsolateEvent", "click 537 724", "wait 3");
		// After IsolateEvent, three seconds pass without Tower's intro starting, and the control
		// stays busy.
		Assert.Equal (0, State ("Tower", "intro").speed);
		Assert.True (Control.IsBusy ());
	}

	[Fact]
	public void AnInfoPointHoldsTheGuiUntilTheNextClick () {
		ToHospital ();
		Run ("click 512 384");
		Assert.True (Get<Canvas> ("InfoCanvas").enabled);
		// Opening the info canvas disables every button under "GUI", and "show" lists them as
		// disabled.
		Assert.All (GameObject.Find ("GUI").GetComponentsInChildren<Button> (), b => Assert.False (b.enabled));
		string shown = Run ("show");
		Assert.Contains ("Button (x:312, y:688, width:150, height:72) \"\" disabled", shown);
		Assert.Contains ("Button (x:694, y:10, width:100, height:50) \"Entre\" disabled", shown);
		Assert.Contains ("canvas InfoCanvas", shown);
		// The closing click lands on a timeline button, which was disabled when it went down.
		Run ("click 387 724", "wait 0.1");
		Assert.False (Get<Canvas> ("InfoCanvas").enabled);
		// The stage stays at 0 after the closing click, and all buttons come back enabled.
		Assert.Equal (0, Control.GetCurrentState ());
		Assert.All (GameObject.Find ("GUI").GetComponentsInChildren<Button> (), b => Assert.True (b.enabled));
		Assert.DoesNotContain ("disabled", Run ("show"));
	}

	[Fact]
	public void ASecondInfoPointCantOpenMeanwhile () {
		ToHospital ();
		GameObject second = new GameObject ("SecondInfo");
		second.AddComponent<Canvas> ().enabled = false;
		second.AddComponent<InfoPoint> ().pointCanvas = second.GetComponent<Canvas> ();
		// The second info point is built by hand and clicked while the first canvas is open. Its
		// canvas stays hidden, and PreexistingCanvas still returns the first one.
		Run ("click 512 384", "call SecondInfo OnMouseDown");
		Assert.False (second.GetComponent<Canvas> ().enabled);
		Assert.Equal (Get<Canvas> ("InfoCanvas"), Get<Time_GUI> ("GUI").PreexistingCanvas ());
	}

	[Fact]
	public void ToMapLoadsTheMap () {
		ToHospital ();
		Run ("call GUI ToMap");
		// ToMap leaves the hospital for the "Map" level, whose canvas "show" then lists.
		Assert.Equal ("Map", Application.loadedLevelName);
		Assert.Contains ("canvas Map", Run ("show"));
	}
}
