/*
 * Moves this object's camera from one camera's pose to another's over TweenTime seconds, then
 * hands the MainCamera tag and active state to the target. Tween sets up the start, and Update
 * advances the move and finishes it while this object is active.
 */
using UnityEngine;

public class TweenCameraDASC : MonoBehaviour {
	public float TweenTime;
	float Progress;
	Camera SourceCamera;
	Camera TargetCamera;
	int animState = -1;
	
	public void Tween(Camera Source, Camera Target) {
		Tween(Source, Target, -1);
	}
	
	public void Tween(Camera Source, Camera Target, int index) {
		Progress = 0;
		SourceCamera = Source;
		TargetCamera = Target;
		
		gameObject.SetActive(true);
		gameObject.tag = "MainCamera";
		
		Source.gameObject.SetActive(false);
		Source.gameObject.tag = "Untagged";
		
		transform.position = Source.transform.position;
		transform.rotation = Source.transform.rotation;
		
		animState = index;
	}
	
	public void Start() {
		
	}
	
	public void Update() {
		// Progress reaches 1 after TweenTime seconds.
		Progress += Time.deltaTime/TweenTime;
		
		// Logistic easing: Progress 0 gives about 1, 0.5 gives 0.5, and 1 gives about 0, so motion
		// is slow at both ends.
		float SourceLerp = 1/(1 + Mathf.Pow(2.71828f, Progress*20 - 10));
		float TargetLerp;
		
		TargetLerp = 1 - SourceLerp;
		
		transform.position = SourceCamera.transform.position * SourceLerp + TargetCamera.transform.position * TargetLerp;
		transform.rotation = Quaternion.Slerp(SourceCamera.transform.rotation, TargetCamera.transform.rotation, TargetLerp);
		
		if(Progress >= 1) {
			// Deactivating this object stops further Update calls until the next Tween.
			gameObject.SetActive(false);
			gameObject.tag = "Untagged";
			
			TargetCamera.gameObject.SetActive(true);
			TargetCamera.gameObject.tag = "MainCamera";
		}
	}
}
