/*
 * Scrolls a Text leftward as a ticker, moving by scrollSpeed per second and wrapping back once x
 * passes the negated start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollNews : MonoBehaviour {

	// Use this for initialization
	public Text scrollText;
	private float startingPoint;
	private float textSize;
	public float scrollSpeed;

	void Start () {
		textSize = (scrollText.text.Length*17);
		scrollText.rectTransform.sizeDelta = new Vector2(textSize, 30.0f);
		// Width is 17 per character: 40 characters at anchored x 0 give width 680 and a start of 0
		// + 340 + 200 = 540, so the text wraps below -540.
		startingPoint = (scrollText.rectTransform.anchoredPosition.x * 2) + (scrollText.rectTransform.sizeDelta.x / 2) +200;
		scrollText.rectTransform.localPosition = new Vector3(startingPoint, 0, 0);
	}	
	// Update is called once per frame
	void Update () {		
		scrollText.rectTransform.localPosition = new Vector3(scrollText.rectTransform.localPosition.x - scrollSpeed * Time.deltaTime, 0, 0);
		if(scrollText.rectTransform.localPosition.x < -startingPoint)
		{
			scrollText.rectTransform.localPosition = new Vector3(startingPoint, 0, 0);
		}
	}
}
