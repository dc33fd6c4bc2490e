/*
 * Back hides this object's Canvas; SceneChange loads "Sjukhuset".
 */
using UnityEngine;

public class SiteScript : MonoBehaviour {

	public void Back(){
		gameObject.GetComponent<Canvas>().enabled = false;
	}
	private void SceneChange(){
		Application.LoadLevel("Sjukhuset");
	}
}
