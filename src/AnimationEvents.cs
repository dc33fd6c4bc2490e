/*
 * Relays clip progress from an animated object to the scene's AnimationControl. StartIdle and
 * IntroFinished each count one finished intro, and OutroFinished counts one outro. InitIdle only
 * plays idle, so the state 0 setup never adds to the counters.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
		private AnimationControl animControl;
	
		// Use this for initialization
		void Start ()
		{
				animControl = FindObjectOfType(typeof(AnimationControl)) as AnimationControl;
		}
	
		public void InitIdle ()
		{
				if (gameObject.GetComponent<Animation> ().GetClip ("idle")) {
						gameObject.GetComponent<Animation> ().Play ("idle");
				}		
		}

		public void StartIdle ()
		{
				if (gameObject.GetComponent<Animation> ().GetClip ("idle")) {
						gameObject.GetComponent<Animation> ().Play ("idle");
				}
				animControl.IntroFinished ();
		}

		private void OutroFinished ()
		{
				animControl.OutroFinished ();
		}

		private void IntroFinished ()
		{
				animControl.IntroFinished ();
		}
}
