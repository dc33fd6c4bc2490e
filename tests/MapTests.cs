/*
 * Checks the map scene's scripts by calling their methods through Run and reading canvases, images
 * and transforms afterward. These tests call no ToHospital, and "show" reports "level Map", so
 * they run in the map level. The tests cover site pages and Back, map points, quitting, the
 * picture gallery and its paging, the scrolling news ticker, and the background resizer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : Play {
	static readonly string[] sites = { "Danderyd", "LocumKontor", "StGoran", "Soder", "Sodertalje", "BIM", "Durability" };

	static bool Shown (string canvas) {
		return Get<Canvas> (canvas).enabled;
	}

	Thumbnails Gallery { get { return Get<Thumbnails> ("Gallery"); } }

	static string[] Slots () {
		// Gives the sprite name of each of the four thumbnail slots Slot0 to Slot3, with "-" for a
		// slot whose Image is disabled.
		return Enumerable.Range (0, 4).Select (i => Get<Image> ("Slot" + i)).Select (s => s.enabled ? s.sprite.name : "-").ToArray ();
	}

	[Fact]
	public void EachSitePageShowsItsCanvasAndBackShowsTheMap () {
		foreach (string site in sites) {
			Run ("call Map " + site);
			Assert.True (Shown ("Canvas_" + site));
			Assert.False (Shown ("Map"));
			Run ("call Canvas_" + site + " Back", "call Map Back");
			Assert.False (Shown ("Canvas_" + site));
			// After both Back calls, only the map canvas is shown again.
			Assert.Equal ("level Map\ncanvas Map\n", Run ("show"));
		}
	}

	[Fact]
	public void ShowInfoLeavesOnlyTheGivenMapPointActive () {
		Run ("call Map ShowInfo Point_Soder");
		Assert.Equal (new[] { "Point_Soder" }, Get<MapPoints> ("Map").mapPoints.Where (p => p.activeSelf).Select (p => p.name));
		Run ("call Map ShowInfo Point_BIM");
		Assert.Equal (new[] { "Point_BIM" }, Get<MapPoints> ("Map").mapPoints.Where (p => p.activeSelf).Select (p => p.name));
	}

	[Fact]
	public void ExitProgramQuits () {
		// quitRequested is cleared before and after the call, so the flag does not leak into other
		// tests.
		Engine.quitRequested = false;
		Run ("call Map ExitProgram");
		Assert.True (Engine.quitRequested);
		Engine.quitRequested = false;
	}

	[Fact]
	public void AGalleryShowsItsBackgroundAndThumbnails () {
		Run ("call Map StGoran", "call Gallery LoadList stgoran");
		Assert.True (GameObject.Find ("Gallery").activeSelf);
		Assert.Equal ("stgoran_0", Get<Image> ("GalleryBackground").sprite.name);
		// Sprite _0 becomes the background, and the thumbnails start at _1. A list shorter than
		// four disables the slots that are left over.
		Assert.Equal (new[] { "stgoran_1", "stgoran_2", "-", "-" }, Slots ());
		Run ("call Gallery LoadList sodertalje");
		Assert.Equal (new[] { "sodertalje_1", "sodertalje_2", "sodertalje_3", "sodertalje_4" }, Slots ());
		Run ("call Gallery LoadList soder");
		Assert.Equal (new[] { "soder_1", "-", "-", "-" }, Slots ());
		// The unknown name logs an error and changes nothing, so the slots and background still
		// hold danderyd.
		Assert.Contains ("Error: No list with that name", Log ("call Gallery LoadList danderyd", "call Gallery LoadList nowhere"));
		Assert.Equal (new[] { "danderyd_1", "danderyd_2", "danderyd_3", "-" }, Slots ());
		Assert.Equal ("danderyd_0", Get<Image> ("GalleryBackground").sprite.name);
	}

	[Fact]
	public void NextAndBackStepThroughThePicturesAndWrapPastElementZero () {
		Run ("call Gallery LoadList danderyd", "call Gallery OnScreen 2");
		Image full = Get<Image> ("FullImage");
		Assert.Equal ("danderyd_2", full.sprite.name);
		Run ("call Gallery Next");
		Assert.Equal ("danderyd_3", full.sprite.name);
		Run ("call Gallery Next");
		// Next from the last picture wraps to _1, not _0, because _0 is the background. Back from
		// _1 wraps to the last picture, _3.
		Assert.Equal ("danderyd_1", full.sprite.name);
		Run ("call Gallery Back");
		Assert.Equal ("danderyd_3", full.sprite.name);
		Run ("call Gallery Back");
		Assert.Equal ("danderyd_2", full.sprite.name);
	}

	[Fact]
	public void TillbakaHidesTheGalleryAndShowsTheCallingCanvas () {
		// The site canvas is hidden by its Back call, and TillbakaButton hides the gallery and
		// shows Canvas_Soder again.
		Run ("call Map Soder", "call Canvas_Soder Back", "call Gallery LoadList soder", "call Gallery TillbakaButton");
		Assert.False (GameObject.Find ("Gallery").activeSelf);
		Assert.True (Shown ("Canvas_Soder"));
	}

	[Fact]
	public void TheNewsTickerScrollsLeftAndStartsAgainFromTheRight () {
		Run ("wait 0.1");
		Transform text = GameObject.Find ("NewsText").transform;
		float start = text.localPosition.x;
		// The text starts beyond the right edge by more than half its own width, so it begins out
		// of view.
		Assert.True (start > Screen.width / 2 + ((RectTransform)text).sizeDelta.x / 2);
		Run ("wait 1");
		// It moves 120 per second, so after one second x is start - 120, checked to zero decimals.
		Assert.Equal (start - 120, text.localPosition.x, 0);
		// This waits until 2 × start / 120 seconds have passed in all, which carries the text 2 ×
		// start to x = -start, past the left edge. For example, with start at 600 it waits 9 s
		// more for 10 s in all, 1200 px, and ends at -600.
		Run ("wait " + (2 * start / 120 - 1));
		Assert.True (text.localPosition.x < -Screen.width / 2 - ((RectTransform)text).sizeDelta.x / 2);
		Run ("wait 0.5");
		// Within half a second, the text has jumped back to the right and has moved at most about
		// 60 from there.
		Assert.True (text.localPosition.x > start - 100);
	}

	[Fact]
	public void TheBackgroundGrowsToCoverTheScreenKeepingItsAspect () {
		Run ("wait 0.1");
		Assert.Equal (new Vector2 (1536, 768).ToString (), ((RectTransform)GameObject.Find ("Background").transform).sizeDelta.ToString ());
		GameObject wide = new GameObject ("Wide", typeof(RectTransform));
		((RectTransform)wide.transform).sizeDelta = new Vector2 (900, 200);
		wide.AddComponent<BackgroundResizer> ();
		GameObject large = new GameObject ("Large", typeof(RectTransform));
		((RectTransform)large.transform).sizeDelta = new Vector2 (2000, 1000);
		large.AddComponent<BackgroundResizer> ();
		Run ("wait 0.1");
		// The 900 × 200 rect keeps its aspect and is scaled by 3.84 to 3456 × 768. The 2000 × 1000
		// rect is left as it is rather than shrunk.
		Assert.Equal (new Vector2 (3456, 768).ToString (), ((RectTransform)wide.transform).sizeDelta.ToString ());
		Assert.Equal (new Vector2 (2000, 1000).ToString (), ((RectTransform)large.transform).sizeDelta.ToString ());
	}
}
