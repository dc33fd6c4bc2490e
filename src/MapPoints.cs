/*
 * Drives a map menu. Selecting a map point shows only that point's info object. Each site button
 * enables that site's canvas and hides this map's canvas, and Back shows the map again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPoints : MonoBehaviour {
	public Canvas danderyd, locumkontor, stgoran, soder, sodertalje, bim, durability;
	public List<GameObject> mapPoints = new List<GameObject>();

	void Start() {
	}

	void Update () {
	}

	/// <summary>
	/// Activates the matching entry and deactivates every other one. A null argument or an object
	/// not in the list hides all.
	/// </summary>
	public void ShowInfo(GameObject activeInfo) {
		foreach (var mapPoint in mapPoints) {
			if (mapPoint == activeInfo) {
				mapPoint.SetActive(true);
			} else {
				mapPoint.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each site method enables its canvas and disables the Canvas on this object.
	/// </summary>
	public void Danderyd(){
		danderyd.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
	public void LocumKontor(){
		locumkontor.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
		
	public void StGoran(){
		stgoran.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
		
	public void Sodertalje(){
		sodertalje.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}

	public void Soder(){
		soder.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
		
	public void BIM(){
		bim.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
		
	public void Durability(){
		durability.gameObject.GetComponent<Canvas>().enabled = true;
		gameObject.GetComponent<Canvas>().enabled = false;
	}
		
	/// <summary>
	/// Only re-shows the map; site canvases are hidden by SiteScript.Back.
	/// </summary>
	public void Back(){	
		gameObject.GetComponent<Canvas>().enabled = true;
	}
		
	/// <summary>
	/// Application.Quit has no effect in the Editor.
	/// </summary>
	public void ExitProgram(){
		Application.Quit();
	}
}
