/*
 * Scene tests for moving scenery: each test loads the hospital scene through ToHospital, advances
 * game time with Run("wait ...") steps, and checks positions, speeds and animation of the birds,
 * cars and ducks. Frames samples the scene after each short step. WalkStart and WalkBack build the
 * two duck tests that push a duck away and wait for it to return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovingLifeTests : Play {
	// Runs one frame at a time, handing each to the check.
	void Frames (float seconds, Action each) {
		// Each step waits 0.034 seconds, so 30 seconds gives 900 steps, about 30.6 seconds of game
		// time.
		for (int i = 0; i < seconds * 30; i++) {
			Run ("wait 0.034");
			each ();
		}
	}

	static Transform Find (string name) {
		// A missing name fails the test with an exception here rather than an assertion.
		return GameObject.Find (name).transform;
	}

	[Fact]
	public void TheSimpleBirdFliesAPathChosenByPercentAndPicksAgainAtItsEnd () {
		ToHospital ();
		Transform gull = Find ("Gull1");
		Vector3 before = gull.position;
		Run ("wait 1");
		// One second of flight should cover 4 to 5.5 units.
		Assert.InRange (Vector3.Distance (before, gull.position), 4, 5.5f);
		// Unit vectors no more than 0.45 apart means the gull faces within about 26 degrees of its
		// direction of travel.
		Assert.InRange (Vector3.Distance (gull.forward, (gull.position - before).normalized), 0, 0.45f);
		// Percents of 0 and 100 make BirdPath2 the certain next pick. The single iTween checked
		// below shows that the new path replaced the old tween instead of adding one.
		Get<BirdLoop_simple> ("Gull1").paths = new[] { new PathChoice { pathName = "BirdPath1", percent = 0 }, new PathChoice { pathName = "BirdPath2", percent = 100 } };
		Run ("wait 26");
		Assert.Equal (20, gull.position.y, 3);
		Assert.Single (gull.gameObject.GetComponentsInChildren<iTween> ());
	}

	// Speeds change at the table's waypoints, eased by acceleration, the bird keeping its place.
	[Fact]
	public void TheAdvancedBirdChangesSpeedAtItsWaypointsAndStartsANewPathAtTheEnd () {
		ToHospital ();
		BirdLoop_Advance bird = Get<BirdLoop_Advance> ("Gull2");
		Vector3 last = bird.transform.position, start = new Vector3 (-30, 15, 0);
		List<float> speeds = new List<float> ();
		bool restarted = false;
		Assert.True (Vector3.Distance (last, start) > 1);
		Frames (35, () => {
			Vector3 step = bird.transform.position - last;
			// Once set, this stays true, marking that the bird came back to its path's start.
			restarted |= Vector3.Distance (bird.transform.position, start) < 0.5f;
			// Steps that touch the start are skipped, because the jump back there is not a flying
			// step. At 0.034 seconds a step, 0.05 to 0.35 units covers speeds from about 1.5 to
			// 10.
			if (Vector3.Distance (last, start) > 1 && Vector3.Distance (bird.transform.position, start) > 1) {
				Assert.InRange (step.magnitude, 0.05f, 0.35f);
			}
			last = bird.transform.position;
			speeds.Add (bird.speed);
		});
		Assert.True (restarted);
		Assert.Equal (9, speeds.Max (), 3);
		Assert.Equal (3, speeds.Min (), 3);
		// A value strictly between the extremes shows that acceleration eases the change rather
		// than jumping.
		Assert.Contains (speeds, s => s > 4 && s < 8.5f);
	}

	[Fact]
	public void RandomSpeedVariesAroundTheBirdsOwnSpeed () {
		ToHospital ();
		BirdLoop_Advance bird = Get<BirdLoop_Advance> ("Gull2");
		bird.randomSpeed = true;
		bird.randomSpeedVariation = 1.5f;
		List<float> speeds = new List<float> ();
		Frames (30, () => speeds.Add (bird.speed));
		// Both bounds allow 1.5 either side of 4. More than three distinct values shows the speed
		// keeps changing.
		Assert.InRange (speeds.Min (), 2.5f, 5.5f);
		Assert.InRange (speeds.Max (), 2.5f, 5.5f);
		Assert.True (speeds.Distinct ().Count () > 3);
	}

	// Each path has its own table: on BirdPath2 waypoint 1 slows the bird to 2, not 8.
	[Fact]
	public void TheSuperAdvancedBirdUsesTheTableOfThePathItFlies () {
		BirdLoop_SuperAdvance bird = null;
		ToHospital (() => {
			bird = Get<BirdLoop_SuperAdvance> ("Gull3");
			// The percents are set in the callback given to ToHospital, so the bird flies
			// BirdPath2.
			bird.pathOptions [0].percent = 0;
			bird.pathOptions [1].percent = 100;
		});
		List<float> speeds = new List<float> ();
		Frames (30, () => speeds.Add (bird.speed));
		Assert.Equal (2, speeds.Min (), 3);
		Assert.InRange (speeds.Max (), 2, 5);
	}

	[Fact]
	public void ASeagullGlidesAboveItsThresholdAndFliesBelowIt () {
		ToHospital ();
		Animation gull = GameObject.Find ("Gull1").GetComponentInChildren<Animation> ();
		Run ("wait 0.5");
		// Above the threshold the glide clip has full weight and is played at speed 0.
		Assert.Equal (new float[] { 1, 0, 0 }, new[] { gull ["glide"].weight, gull ["fly"].weight, gull ["glide"].speed });
		// Speed 3 drops the gull below its threshold, so fly takes the full weight.
		Get<BirdLoop_simple> ("Gull1").speed = 3;
		Run ("wait 0.5");
		Assert.Equal (new float[] { 0, 1 }, new[] { gull ["glide"].weight, gull ["fly"].weight });
		GameObject lone = new GameObject ("Lone");
		GameObject model = new GameObject ("LoneModel");
		model.transform.parent = lone.transform;
		model.AddComponent<Animation> ().AddClip (new AnimationClip { length = 1 }, "fly");
		model.GetComponent<Animation> ().AddClip (new AnimationClip { length = 1 }, "glide");
		// The model has both clips but no path script, so the warning is expected in the log.
		model.AddComponent<seagull> ();
		Assert.Contains ("NEED TO SET A PATHSCRIPT", Log ("wait 0.1"));
	}

	[Fact]
	public void SeagullHeatDrainsDownToZero () {
		ToHospital ();
		SeagullSoundHeat.heat = 2;
		Run ("wait 1");
		// From 2 to about 1 in one second.
		Assert.Equal (1, SeagullSoundHeat.heat, 1);
		Run ("wait 1.5");
		// Another 1.5 seconds would reach -0.5 at that rate, so the narrow range shows the heat
		// stops at zero.
		Assert.InRange (SeagullSoundHeat.heat, -0.04f, 0);
	}

	// Cars come every two seconds or so, at most three at once, each gone at its path's end.
	[Fact]
	public void CarsComeOnTheirPathsAndGoAtTheEnd () {
		ToHospital ();
		Dictionary<GameObject, Vector3> seen = new Dictionary<GameObject, Vector3> ();
		Frames (30, () => {
			// Spawned cars carry Unity's "(Clone)" name suffix.
			GameObject[] cars = Engine.objects.Where (o => o.name.EndsWith ("(Clone)")).ToArray ();
			Assert.InRange (cars.Length, 0, 3);
			foreach (GameObject car in seen.Keys.Where (c => !cars.Contains (c)).ToArray ()) {
				// A car gone since the last step must have last been seen within 0.3 of x = 40 or
				// -40. The Select swaps a near end for the car's own x so that Contains matches.
				Assert.Contains (seen [car].x, new[] { 40f, -40f }.Select (x => Math.Abs (seen [car].x - x) < 0.3f ? seen [car].x : x));
				seen.Remove (car);
			}
			foreach (GameObject car in cars) {
				// Each car drives on one of two lanes, z = -35 or z = -38.
				Assert.Contains (car.transform.position.z, new[] { -35f, -38f });
				seen [car] = car.transform.position;
			}
		});
		// The bus counts whether it is still in the scene or was seen and has since left.
		Assert.Contains ("Bus(Clone)", Engine.objects.Select (o => o.name).Concat (seen.Keys.Select (c => c.name)));
	}

	[Fact]
	public void DucksCloneAndWalkOnTheGround () {
		ToHospital ();
		Assert.Equal (new[] { "duck_0", "duck_1", "duck_2" }, Engine.objects.Select (o => o.name).Where (n => n.StartsWith ("duck_")));
		Transform duck = Find ("duck_1");
		Vector3 start = duck.position;
		Run ("wait 6");
		Assert.NotEqual (start, duck.position);
		foreach (Wandering wanderer in Engine.objects.Select (o => o.GetComponent<Wandering> ()).Where (w => w != null)) {
			// Every wanderer stays at height 0.1 inside the box x -40 to -20, z 10 to 30.
			Assert.Equal (0.1f, wanderer.transform.position.y, 3);
			Assert.InRange (wanderer.transform.position.x, -40, -20);
			Assert.InRange (wanderer.transform.position.z, 10, 30);
		}
	}

	// Where a walk began: the duck stood there, then moved.
	Vector3 WalkStart (Transform duck) {
		Vector3 last = duck.position;
		while (true) {
			Run ("wait 0.034");
			if (Vector3.Distance (duck.position, last) > 0.001f) {
				// The returned point is where the duck stood before it first moved more than
				// 0.001.
				return last;
			}
			last = duck.position;
		}
	}

	// Once the duck is on its way, it is made to leave; it walks back and stands where it began.
	void WalkBack (Transform duck, Action leave) {
		Vector3 start = WalkStart (duck), last;
		// Waiting until the duck is 0.5 away makes sure the walk is under way.
		while (Vector3.Distance (duck.position, start) < 0.5f) {
			Run ("wait 0.034");
		}
		leave ();
		Run ("wait 0.1");
		do {
			last = duck.position;
			Run ("wait 0.034");
		} while (Vector3.Distance (duck.position, last) > 0.0001f);
		Assert.Equal (start.x, last.x, 1);
		Assert.Equal (start.z, last.z, 1);
		Assert.Equal (0.1f, last.y, 3);
	}

	[Fact]
	public void ADuckOffTheGroundWalksBackToWhereItsWalkBegan () {
		ToHospital ();
		Transform duck = Find ("Duck");
		// A z of 30.5 is just past the ground's edge of 30.
		WalkBack (duck, () => duck.position = new Vector3 (duck.position.x, 0.1f, 30.5f));
	}

	[Fact]
	public void ADuckEnteringATriggerWalksBack () {
		ToHospital ();
		Transform duck = Find ("Duck");
		// The rock is placed on the duck so that the duck enters its trigger.
		WalkBack (duck, () => Find ("Rock").position = duck.position);
	}
}
