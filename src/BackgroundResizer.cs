/*
 * Scales a UI image's RectTransform once at Start so it covers the screen, keeping its width to
 * height ratio. Example: a 1024 by 768 image on a 1920 by 1080 screen grows to 1440 by 1080 for
 * height, then, still narrower than 1920, to 1920 by 1440.
 */
using UnityEngine;

public class BackgroundResizer : MonoBehaviour
{
		private RectTransform backgroundImage;
		private float aspect;
		private Vector2 originSize = new Vector2 ();

		// Use this for initialization
		void Start ()
		{
				backgroundImage = gameObject.GetComponent<RectTransform> ();
				originSize.x = backgroundImage.sizeDelta.x;
				originSize.y = backgroundImage.sizeDelta.y;

				aspect = originSize.x / originSize.y;

				if (originSize.y < Screen.height) {
						ResizeHeight ();
				}
		
				// Compared against the size after any height change, not the original width.
				if (backgroundImage.sizeDelta.x < Screen.width) {
						ResizeWidth ();
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}

		void ResizeHeight ()
		{
				Vector2 newSize = new Vector2 ();
				newSize.y = Screen.height;
				newSize.x = Screen.height * aspect;
				backgroundImage.sizeDelta = newSize;
		}		
		
		void ResizeWidth ()
		{
				Vector2 newSize = new Vector2 ();
				newSize.x = Screen.width;
				newSize.y = Screen.width / aspect;
				backgroundImage.sizeDelta = newSize;
		}
}
