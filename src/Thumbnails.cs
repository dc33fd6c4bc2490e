/*
 * Shows one of four named sprite lists as a thumbnail gallery with a full-size viewer, then
 * returns to the canvas that opened it. LoadList picks the list and its return canvas, then fills
 * the background and the thumbnail slots. Next, Back and OnScreen then move the full image within
 * that list, and TillbakaButton re-enables the stored canvas and hides this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Thumbnails : MonoBehaviour {

	public GUIStyle invisibleStyle;
	public Canvas backto_Danderyd;
	public Canvas backto_stGoran;
	public Canvas backto_Sodertalje;
	public Canvas backto_Soder;
	private Canvas returnToCaller;
	
	public List<Sprite> danderydThumbs = new List<Sprite>();
	public List<Sprite> stgoranThumbs = new List<Sprite>();
	public List<Sprite> sodertaljeThumbs = new List<Sprite>();
	public List<Sprite> sodersjukhusetThumbs = new List<Sprite>();
	private List<Sprite> thumbnails = new List<Sprite>();

	public List<Image> thumbSlots;
	public Image BGImage;
	public Image fullImageSprite;
	
	private void Start(){
		
	}
	
	private void Update(){
	
	}
	
	//Open a new scene in thumbnail mode. 
	public void LoadList(string listName){
		gameObject.SetActive(true);
		
		// An unknown name only logs a message, so the previously chosen list and return canvas
		// stay in use.
		switch(listName){
			case "danderyd":
				thumbnails = danderydThumbs;
				returnToCaller = backto_Danderyd;
				break;
			case "stgoran":
				thumbnails = stgoranThumbs;
				returnToCaller = backto_stGoran;
				break;
			case "sodertalje":
				thumbnails = sodertaljeThumbs;
				returnToCaller = backto_Sodertalje;
				break;
			case "soder":
				thumbnails = sodersjukhusetThumbs;
				returnToCaller = backto_Soder;
				break;
			default: 
				Debug.Log("Error: No list with that name");
				break;
		}
		
		foreach(Image im in thumbSlots){
			im.enabled = false;
		}
		
		// Element 0 is the background, so the list needs at least one sprite and thumbSlots needs
		// at least Count-1 entries, because slot i-1 shows sprite i.
		BGImage.sprite = thumbnails[0];
		
		for(int i = 1; i < thumbnails.Count; i++){
			thumbSlots[i-1].enabled = true;
			thumbSlots[i-1].sprite = thumbnails[i];
		}
	}

	// Go to next screen. If this is the last one, go back to the first one. 
	public void Next(){
		// The cycle skips index 0, the background: with 5 sprites, index 4 gives 5, which is not
		// below 5, so it wraps to 1.
		if(thumbnails.IndexOf(fullImageSprite.sprite)+1 < thumbnails.Count){
			fullImageSprite.sprite = thumbnails[thumbnails.IndexOf(fullImageSprite.sprite) + 1];
		}
		else{
			fullImageSprite.sprite = thumbnails[1];
		}
	}
	
	public void Back(){
		// From index 1 the test gets 0, which fails, so it wraps to Count-1.
		if(thumbnails.IndexOf(fullImageSprite.sprite) - 1 >= 1){
			fullImageSprite.sprite = thumbnails[thumbnails.IndexOf(fullImageSprite.sprite) - 1];
		}
		else{
			fullImageSprite.sprite = thumbnails[thumbnails.Count-1];
		}		
	}
	
	/// <summary>
	/// The index counts in the full list, where 0 is the background sprite.
	/// </summary>
	public void OnScreen(int index){
			fullImageSprite.sprite = thumbnails[index];			
	}

	private void ClearScreen(){
		fullImageSprite.sprite = null;
	}
	
	public void TillbakaButton()
	{
		// Uses the canvas stored by the most recent LoadList call.
		returnToCaller.enabled = true;
		gameObject.SetActive(false);
	}
}
