/*
 * Registers two level builders with the engine and, when the engine runs one, builds that scene
 * object by object. The map level gets hidden site canvases, a thumbnail gallery, a scrolling news
 * line and a background. The hospital level gets buildings, a staged time controller, several
 * cameras, the timeline GUI, an info point, birds, traffic and a wandering duck. Small helpers
 * create the objects, materials, clips, checkpoints, sprites, paths and choice records, so the
 * level methods only wire values together. The builders only set fields, because the engine wakes
 * the new components after a builder returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Step = TimeState.events;

/// <summary>
/// Builds the two levels as Unity would load them: every script on an object with the components
/// and inspector values that its job needs, art as blank placeholders.
/// </summary>
public static class Levels {
	/// <summary>
	/// Keeps Register idempotent, since a second call would otherwise append the same two builders
	/// to the engine's level list again.
	/// </summary>
	static bool registered;

	public static void Register () {
		if (!registered) {
			registered = true;
			// Registration order fixes the level indices: Map is 0 and Sjukhuset is 1, so loading
			// level 0 opens the map.
			Engine.AddLevel ("Map", Map);
			Engine.AddLevel ("Sjukhuset", Sjukhuset);
		}
	}

	/// <summary>
	/// Builds every site canvas before the MapPoints and Thumbnails fields that point at them, so
	/// each reference is set when the level is built.
	/// </summary>
	static void Map () {
		GameObject map = new GameObject ("Map", typeof(RectTransform), typeof(Canvas));
		MapPoints points = map.AddComponent<MapPoints> ();
		Dictionary<string, Canvas> sites = new Dictionary<string, Canvas> ();
		// Each site gets a hidden canvas carrying a SiteScript and a point child under the map,
		// and the points are added in this array order, so mapPoints[0] belongs to Danderyd.
		foreach (string site in new[] { "Danderyd", "LocumKontor", "StGoran", "Soder", "Sodertalje", "BIM", "Durability" }) {
			GameObject canvas = new GameObject ("Canvas_" + site, typeof(RectTransform), typeof(Canvas), typeof(SiteScript));
			canvas.GetComponent<Canvas> ().enabled = false;
			sites [site] = canvas.GetComponent<Canvas> ();
			points.mapPoints.Add (Child ("Point_" + site, map, new Vector3 ()));
		}
		// The named MapPoints fields reuse the canvases keyed by site name. A key missing from the
		// array above throws KeyNotFoundException while the level builds.
		points.danderyd = sites ["Danderyd"];
		points.locumkontor = sites ["LocumKontor"];
		points.stgoran = sites ["StGoran"];
		points.soder = sites ["Soder"];
		points.sodertalje = sites ["Sodertalje"];
		points.bim = sites ["BIM"];
		points.durability = sites ["Durability"];

		GameObject gallery = new GameObject ("Gallery", typeof(RectTransform));
		Thumbnails thumbs = gallery.AddComponent<Thumbnails> ();
		// Only four of the seven sites have a gallery, and each back reference is the same Canvas
		// instance that MapPoints holds.
		thumbs.backto_Danderyd = sites ["Danderyd"];
		thumbs.backto_stGoran = sites ["StGoran"];
		thumbs.backto_Sodertalje = sites ["Sodertalje"];
		thumbs.backto_Soder = sites ["Soder"];
		// Placeholder sprites named by gallery and index: the 4 for danderyd are danderyd_0 to
		// danderyd_3.
		thumbs.danderydThumbs = Sprites ("danderyd", 4);
		thumbs.stgoranThumbs = Sprites ("stgoran", 3);
		thumbs.sodertaljeThumbs = Sprites ("sodertalje", 5);
		thumbs.sodersjukhusetThumbs = Sprites ("soder", 2);
		thumbs.thumbSlots = new List<Image> ();
		// Four image slots are children of the gallery, created in order Slot0 to Slot3.
		for (int i = 0; i < 4; i++) {
			thumbs.thumbSlots.Add (Child ("Slot" + i, gallery, new Vector3 ()).AddComponent<Image> ());
		}
		thumbs.BGImage = Child ("GalleryBackground", gallery, new Vector3 ()).AddComponent<Image> ();
		thumbs.fullImageSprite = Child ("FullImage", gallery, new Vector3 ()).AddComponent<Image> ();
		// The gallery starts inactive, with all of its references already wired.
		gallery.SetActive (false);

		GameObject news = new GameObject ("News", typeof(RectTransform));
		news.AddComponent<ScrollNews> ().scrollSpeed = 120;
		GameObject text = new GameObject ("NewsText", typeof(RectTransform), typeof(Text));
		// The text is parented to the news object, so its anchored position is relative to it.
		text.transform.parent = news.transform;
		text.GetComponent<Text> ().text = "Nya akutmottagningen tas i bruk i vår";
		((RectTransform)text.transform).anchoredPosition = new Vector2 (256, 0);
		news.GetComponent<ScrollNews> ().scrollText = text.GetComponent<Text> ();

		// A background image with a resizer, given an initial size of 800 by 400.
		GameObject background = new GameObject ("Background", typeof(RectTransform), typeof(Image), typeof(BackgroundResizer));
		((RectTransform)background.transform).sizeDelta = new Vector2 (800, 400);
	}

	static void Sjukhuset () {
		// Only OldWing is built without idle, so its intro ends in IntroFinished and it has no
		// idle clip; the other three end their intro in StartIdle.
		GameObject oldWing = Building ("OldWing", new Vector3 (-15, 0, 0), false);
		GameObject clinic = Building ("Clinic", new Vector3 (0, 0, 15), true);
		GameObject newWing = Building ("NewWing", new Vector3 (15, 0, 0), true);
		GameObject tower = Building ("Tower", new Vector3 (15, 0, 15), true);
		// Each Thing gets one fresh material named after its last argument.
		GameObject fence = Thing ("Fence", new Vector3 (-5, 0, -10), "fence");
		GameObject crane = Thing ("Crane", new Vector3 (10, 0, -10), "crane");
		// The arm sits 20 units above the crane and has its own renderer and material.
		Child ("CraneArm", crane, new Vector3 (0, 20, 0)).AddComponent<Renderer> ().sharedMaterials = new[] { Mat ("crane_arm") };
		GameObject tent = Thing ("Tent", new Vector3 (-10, 0, 10), "tent");
		GameObject scaffold = Thing ("Scaffold", new Vector3 (15, 0, -5), "scaffold");
		// The same two Material instances serve the facade and the stage lists below, so a change
		// to either shows on both.
		Material brick = Mat ("Brick"), glass = Mat ("GlassFacade");
		Thing ("Facade", new Vector3 (0, 0, 25)).GetComponent<Renderer> ().sharedMaterials = new[] { brick, glass };

		GameObject controller = new GameObject ("AnimationControl");
		AnimationControl control = controller.AddComponent<AnimationControl> ();
		// One second of material fading, plus the three tint colors the controller is given.
		control.MATERIAL_FADING_TIME = 1;
		control.newbbuiltColor = new Color (0.2f, 0.8f, 0.2f);
		control.razingColor = new Color (0.9f, 0.2f, 0.2f);
		control.normalColor = new Color (0.8f, 0.8f, 0.8f);
		// Three stages, one per timeline label. Each Stage call passes present objects, pop
		// objects, fade objects, materials, red objects and green objects, followed by the eight
		// events in the order they run. The second stage uses the NoWait materialize events, and
		// the third has no pop objects and no red objects.
		control.Months = new[] {
			Stage (new[] { oldWing, clinic }, new[] { fence }, new[] { tent }, new[] { brick }, new[] { oldWing }, new GameObject[0],
				Step.AnimateOut, Step.PopOut, Step.FadeOut, Step.MaterializeOut, Step.AnimateIn, Step.PopIn, Step.FadeIn, Step.MaterializeIn),
			Stage (new[] { clinic, newWing }, new[] { fence, crane }, new[] { scaffold }, new[] { brick, glass }, new[] { clinic }, new[] { newWing },
				Step.MaterializeOutNoWait, Step.AnimateOut, Step.AnimateIn, Step.PopOut, Step.PopIn, Step.FadeOut, Step.FadeIn, Step.MaterializeInNoWait),
			Stage (new[] { clinic, newWing, tower }, new GameObject[0], new[] { scaffold }, new[] { glass }, new GameObject[0], new[] { tower },
				Step.AnimateOut, Step.MaterializeOut, Step.AnimateIn, Step.PopIn, Step.PopOut, Step.FadeOut, Step.FadeIn, Step.MaterializeIn)
		};

		GameObject focus = new GameObject ("CameraFocus");
		// An invisible 100 by 0.1 by 100 ground collider that both orbit cameras receive as their
		// CameraPlane.
		GameObject plane = new GameObject ("CameraPlane", typeof(Collider));
		plane.collider.size = new Vector3 (100, 0.1f, 100);
		// 30 units up, 40 back, pitched 35 degrees down toward the site.
		GameObject main = CameraObject ("Main Camera", new Vector3 (0, 30, -40), Quaternion.Euler (35, 0, 0));
		// The tag is what makes this camera Camera.main.
		main.tag = "MainCamera";
		main.camera.renderingPath = RenderingPath.DeferredLighting;
		// A screen-sized render texture is made active before CopyToScreenRT is added to the same
		// camera.
		RenderTexture.active = new RenderTexture (Screen.width, Screen.height, 24) { name = "ScreenRT" };
		// The focus object starts at the origin, and the touch camera gets its own focus below.
		Controls (main.AddComponent<Cohamera> (), focus, plane.collider);
		CameraCheckpoints checkpoints = main.AddComponent<CameraCheckpoints> ();
		checkpoints.TweenTime = 2;
		// Each checkpoint gives a camera position, a focus position, a vertical offset and a zoom.
		// The position list order is the order in which CameraCheckpoints holds them.
		checkpoints.checkPoints = new List<Transform> {
			Checkpoint ("Entre", new Vector3 (0, 10, -20), new Vector3 (-10, 0, 0), 80, 30),
			Checkpoint ("Parkering", new Vector3 (0, 25, -30), new Vector3 (20, 0, -20), 120, 60),
			Checkpoint ("Tak", new Vector3 (0, 40, -10), new Vector3 (0, 0, 15), 150, 90)
		};
		main.AddComponent<CopyToScreenRT> ();

		GameObject touchFocus = new GameObject ("TouchFocus");
		touchFocus.transform.position = new Vector3 (0, 0, 5);
		// A plain object with no Camera component, which only carries the touch controls.
		GameObject touchCam = new GameObject ("TouchCamera");
		touchCam.transform.position = new Vector3 (0, 20, -25);
		Controls (touchCam.AddComponent<CohameraTouch> (), touchFocus, plane.collider);

		// Starts inactive, and uses the same 2 s tween time as the checkpoints.
		GameObject tweenCam = CameraObject ("TweenCam", new Vector3 (), Quaternion.identity);
		tweenCam.AddComponent<TweenCameraDASC> ().TweenTime = 2;
		tweenCam.SetActive (false);
		// One guide camera per stage, at x equal to -20 + 20·i, so -20, 0 and 20. Each starts
		// inactive and is stored by index.
		control.guideCameras = new Camera[3];
		for (int i = 0; i < 3; i++) {
			GameObject guide = CameraObject ("GuideCam" + i, new Vector3 (-20 + 20 * i, 15, -25), Quaternion.Euler (25, 0, 0));
			guide.SetActive (false);
			control.guideCameras [i] = guide.camera;
		}

		GameObject gui = new GameObject ("GUI");
		Time_GUI timeline = gui.AddComponent<Time_GUI> ();
		timeline.animControl = control;
		timeline.mainSkin = new GUISkin { name = "mainSkin" };
		timeline.arrowbutton = new GUISkin { name = "arrowbutton" };
		timeline.arrowactive = new GUISkin { name = "arrowactive" };
		// Three labels for the three Months stages above, in the same order.
		timeline.states = new[] { "2014", "2016", "2018" };
		timeline.tweenCam = tweenCam.GetComponent<TweenCameraDASC> ();
		timeline.mainCam = main.camera;
		// Buttons with no listeners attached here.
		Child ("ToMapButton", gui, new Vector3 ()).AddComponent<Button> ();
		Child ("GuideButton", gui, new Vector3 ()).AddComponent<Button> ();

		// A 4-unit cube collider centered 2 units above the ground. Its canvas starts hidden until
		// InfoPoint enables it.
		GameObject info = new GameObject ("InfoPoint", typeof(Collider));
		info.collider.size = new Vector3 (4, 4, 4);
		info.transform.position = new Vector3 (0, 2, 0);
		GameObject infoCanvas = new GameObject ("InfoCanvas", typeof(RectTransform), typeof(Canvas));
		infoCanvas.GetComponent<Canvas> ().enabled = false;
		// Assigns the hidden InfoCanvas to the new InfoPoint on the same line that adds the
		// component.
		info.AddComponent<InfoPoint> ().pointCanvas = infoCanvas.GetComponent<Canvas> ();

		// BirdPath1 is a four-node loop and BirdPath2 has three nodes. The choices below refer to
		// them by these names.
		Path ("BirdPath1", new Vector3 (-30, 15, 0), new Vector3 (0, 18, 30), new Vector3 (30, 15, 0), new Vector3 (0, 12, -30));
		Path ("BirdPath2", new Vector3 (30, 20, 30), new Vector3 (-30, 20, 30), new Vector3 (-30, 20, -30));
		GameObject gull = Bird ("Gull1", 4);
		gull.AddComponent<BirdLoop_simple> ().speed = 5;
		// The percentages give equal weight to the two paths.
		gull.GetComponent<BirdLoop_simple> ().paths = new[] { Choice ("BirdPath1", 50), Choice ("BirdPath2", 50) };
		// The seagull script lives on the Model child that Bird creates, so the sound script goes
		// there and not on the root.
		gull.GetComponentInChildren<seagull> ().gameObject.AddComponent<SeagullSoundHeat> ();
		BirdLoop_Advance advance = Bird ("Gull2", 6).AddComponent<BirdLoop_Advance> ();
		advance.speed = 4;
		advance.acceleration = 2;
		advance.paths = new[] { Choice ("BirdPath1", 100) };
		// Each entry pairs a waypoint index with a speed, here 9 at waypoint 1 and 3 at waypoint
		// 2.
		advance.AdvanceSpeedControl = new[] { Speed (1, 9), Speed (2, 3) };
		BirdLoop_SuperAdvance super = Bird ("Gull3", 6).AddComponent<BirdLoop_SuperAdvance> ();
		super.speed = 5;
		super.acceleration = 2;
		// Each path option carries its own waypoint speed table, unlike BirdLoop_Advance's single
		// table.
		super.pathOptions = new[] {
			new PathControl { pathName = "BirdPath1", percent = 50, AdvanceSpeedControl = new[] { Speed (1, 8) } },
			new PathControl { pathName = "BirdPath2", percent = 50, AdvanceSpeedControl = new[] { Speed (1, 2) } }
		};

		// Road1 runs from x -40 to 40 at z -35, and Road2 runs back from 40 to -40 at z -38.
		Path ("Road1", new Vector3 (-40, 0, -35), new Vector3 (0, 0, -35), new Vector3 (40, 0, -35));
		Path ("Road2", new Vector3 (40, 0, -38), new Vector3 (-40, 0, -38));
		CarLoop cars = new GameObject ("Traffic").AddComponent<CarLoop> ();
		cars.speed = 8;
		cars.timeBetweenCars = 2;
		cars.timevariation = 2;
		cars.maxNumberOfCars = 3;
		cars.paths = new[] { Choice ("Road1", 50), Choice ("Road2", 50) };
		// Bus and taxi templates, weighted 30 and 70 and taken out of the scene by Car.
		cars.carpool = new[] { Car ("Bus", 30), Car ("Taxi", 70) };

		// A flat 20 by 0.2 by 20 collider centered at (-30, 0, 20), which the duck is given as its
		// wanderMesh.
		GameObject pond = new GameObject ("Pond", typeof(Collider));
		pond.transform.position = new Vector3 (-30, 0, 20);
		pond.collider.size = new Vector3 (20, 0.2f, 20);
		GameObject duck = new GameObject ("Duck", typeof(Collider));
		duck.transform.position = new Vector3 (-30, 0.1f, 20);
		duck.collider.size = new Vector3 (0.5f, 0.5f, 0.5f);
		Wandering wandering = duck.AddComponent<Wandering> ();
		// Three clones, each pausing 1 s plus or minus 0.5 s and wandering up to 6 units away.
		wandering.wandererID = "duck";
		wandering.wanderMesh = pond;
		wandering.speed = 1;
		wandering.pauseTime = 1;
		wandering.pauseTimeVariation = 0.5f;
		wandering.clones = 3;
		wandering.WANDER_RANGE = 6;
		GameObject rock = new GameObject ("Rock", typeof(Collider));
		rock.transform.position = new Vector3 (-25, 0.5f, 25);
		// The rock sits inside the pond's area, spanning x -40 to -20 and z 10 to 30. Because it
		// is a trigger, overlaps with it are reported through OnTriggerEnter.
		rock.collider.isTrigger = true;

		Thing ("Sign", new Vector3 (10, 3, 0), "sign").AddComponent<Billboard> ();
		// EdgeCamera is linked to the main camera built earlier.
		CameraObject ("EdgeCamera", new Vector3 (), Quaternion.identity).AddComponent<EdgeCamera> ().mainCamera = main.camera;
		FreeLook look = CameraObject ("FreeLookCamera", new Vector3 (0, 10, -20), Quaternion.identity).AddComponent<FreeLook> ();
		look.VerticalSensitivity = look.HorizontalSensitivity = 2;
	}

	// The inspector values shared by the orbit camera and the touch camera.
	static void Controls (dynamic camera, GameObject focus, Collider plane) {
		// Because camera is dynamic, each member name is bound at run time on whatever script is
		// passed, so one method serves both camera types. A name that the passed type lacks throws
		// RuntimeBinderException here.
		camera.CameraFocus = focus;
		camera.CameraPlane = plane;
		camera.MovementSpeed = 20;
		camera.VerticalSensitivity = camera.HorizontalSensitivity = 3;
		camera.ZoomSensitivity = 4;
		// Vertical angle is limited to 40 to 160 and zoom to 10 to 100.
		camera.VerticalMin = 40;
		camera.VerticalMax = 160;
		camera.ZoomMin = 10;
		camera.ZoomMax = 100;
	}

	static TimeState Stage (GameObject[] present, GameObject[] pops, GameObject[] fades, Material[] materials, GameObject[] red, GameObject[] green, params Step[] order) {
		// Copies each array into a new list, so the stages share the GameObject and Material
		// instances but not the list objects.
		return new TimeState {
			presentObjects = new List<GameObject> (present),
			presentObjects_pop = new List<GameObject> (pops),
			presentObjects_fade = new List<GameObject> (fades),
			presentMaterials = new List<Material> (materials),
			redObjects = new List<GameObject> (red),
			greenObjects = new List<GameObject> (green),
			eventOrder = order
		};
	}

	// An intro no longer than the 3 s that InitAnimations skips, ending in the event that reports it.
	static GameObject Building (string name, Vector3 at, bool idle) {
		GameObject go = Thing (name, at, "standard_grey", "window");
		Animation animation = go.AddComponent<Animation> ();
		// Both clips last 2 s and fire their event at the 2 s mark, which is their end. The intro
		// event is StartIdle when idle is true and IntroFinished when it is false.
		animation.AddClip (Clip (2, WrapMode.Once, idle ? "StartIdle" : "IntroFinished"), "intro");
		animation.AddClip (Clip (2, WrapMode.Once, "OutroFinished"), "outro");
		if (idle) {
			// A 1 s looping clip with no event.
			animation.AddClip (Clip (1, WrapMode.Loop, null), "idle");
		}
		go.AddComponent<AnimationEvents> ();
		return go;
	}

	static AnimationClip Clip (float length, WrapMode wrap, string endEvent) {
		// A null endEvent gives a clip with no event, which is how the looping clips are made.
		AnimationClip clip = new AnimationClip { length = length, wrapMode = wrap };
		if (endEvent != null) {
			// Setting the time equal to the length places the event on the clip's last moment.
			clip.AddEvent (new AnimationEvent { time = length, functionName = endEvent });
		}
		return clip;
	}

	static GameObject Thing (string name, Vector3 at, params string[] materials) {
		GameObject go = new GameObject (name);
		go.transform.position = at;
		// Each material name produces a new Material through Mat, so two Things naming the same
		// material never share one.
		go.AddComponent<Renderer> ().sharedMaterials = Array.ConvertAll (materials, Mat);
		return go;
	}

	static Material Mat (string name) {
		// Each call creates a separate Diffuse material named by the argument.
		return new Material (Shader.Find ("Diffuse")) { name = name };
	}

	static GameObject Child (string name, GameObject parent, Vector3 at) {
		GameObject go = new GameObject (name);
		// The parent is set before the position, so the given point is relative to the parent.
		go.transform.parent = parent.transform;
		go.transform.localPosition = at;
		return go;
	}

	static GameObject CameraObject (string name, Vector3 at, Quaternion rotation) {
		// The Camera component is added along with the object, and the placement is in world
		// space.
		GameObject go = new GameObject (name, typeof(Camera));
		go.transform.position = at;
		go.transform.rotation = rotation;
		return go;
	}

	static Transform Checkpoint (string name, Vector3 camera, Vector3 focus, float verticalOffset, float zoom) {
		CheckpointStats stats = new GameObject (name).AddComponent<CheckpointStats> ();
		stats.camPosition = camera;
		// Every checkpoint uses the same 30-degree downward camera pitch and an unrotated focus.
		stats.camRotation = Quaternion.Euler (30, 0, 0);
		stats.focusPosition = focus;
		stats.focusRotation = Quaternion.identity;
		stats.verticalOffset = verticalOffset;
		stats.cumulativeZoom = zoom;
		// Returns the transform because CameraCheckpoints keeps a list of transforms, from which
		// the stats can be reached.
		return stats.transform;
	}

	static List<Sprite> Sprites (string gallery, int count) {
		List<Sprite> sprites = new List<Sprite> ();
		for (int i = 0; i < count; i++) {
			// For example, Sprites("stgoran", 3) names them stgoran_0, stgoran_1 and stgoran_2.
			sprites.Add (new Sprite { name = gallery + "_" + i });
		}
		return sprites;
	}

	static void Path (string name, params Vector3[] nodes) {
		iTweenPath path = new GameObject (name).AddComponent<iTweenPath> ();
		// The path name equals the object name, which is the string Choice and PathControl must
		// use.
		path.pathName = name;
		path.nodes = new List<Vector3> (nodes);
	}

	// A bird with a seagull model child that flies and glides.
	static GameObject Bird (string name, int glideThreshold) {
		GameObject bird = new GameObject (name);
		// Both clips and the seagull script sit on the Model child, while the loop scripts are
		// added to the returned root.
		GameObject model = Child ("Model", bird, new Vector3 ());
		Animation animation = model.AddComponent<Animation> ();
		animation.AddClip (Clip (1, WrapMode.Loop, null), "fly");
		animation.AddClip (Clip (1, WrapMode.Loop, null), "glide");
		model.AddComponent<seagull> ().glideThreshold = glideThreshold;
		return bird;
	}

	static PathChoice Choice (string path, int percent) {
		return new PathChoice { pathName = path, percent = percent };
	}

	static WaypointSpeed Speed (int waypoint, float speed) {
		return new WaypointSpeed { Waypoint = waypoint, speed = speed };
	}

	static CarChoice Car (string name, int percent) {
		// Car templates sit at the origin and carry a collider.
		GameObject car = Thing (name, new Vector3 (), "paint");
		car.AddComponent<Collider> ();
		// After this call the template stays out of the scene list, and only its copies take part
		// in the game.
		Engine.MakePrefab (car);
		return new CarChoice { Car = car, percent = percent };
	}
}
