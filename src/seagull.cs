/*
 * Switches a bird's animation between flapping and gliding from the speed of the path script found
 * under its parent. The speed is compared each frame to a threshold. The gliding flag makes each
 * crossfade fire once per crossing.
 */
using UnityEngine;

public class seagull : MonoBehaviour {
    public int glideThreshold;

	BirdLoop_simple pathScript;
    BirdLoop_Advance ApathScript;
    BirdLoop_SuperAdvance SApathScript;
    Animation animationComponent;

    bool gliding;
    AnimationState glide;

    public AudioClip[] sounds = new AudioClip[0];
    public float soundFrequency = 1f;

	// Use this for initialization
	void Start () {
        // Searched on the parent and its children. Update uses the first one found, in this order.
        pathScript = transform.parent.GetComponentInChildren<BirdLoop_simple>();
        ApathScript = transform.parent.GetComponentInChildren<BirdLoop_Advance>();
        SApathScript = transform.parent.GetComponentInChildren<BirdLoop_SuperAdvance>();

        animationComponent = gameObject.GetComponent<Animation>();
        animationComponent.Blend("fly");
        // A random start phase keeps birds sharing the clip out of step.
        animationComponent["fly"].normalizedTime = Random.value;

        glide = animationComponent["glide"];



	}
	
	// Update is called once per frame
	void Update () {

        // BirdLoop_simple's speed never changes in the shown code, so with that script the state
        // is set once.
        float theSpeed;

        if (pathScript != null)
        {
            theSpeed = pathScript.speed;
        }
        else if (ApathScript != null)
        {
            theSpeed = ApathScript.speed;
        }
        else if (SApathScript != null)
        {
            theSpeed = SApathScript.speed;

        }
        else
        {
            Debug.Log("NEED TO SET A PATHSCRIPT");
            return;
        }

	  // Back to flapping once speed drops to the threshold or below, crossfading over 0.2 s.
	  if (gliding && theSpeed <= glideThreshold)
      {
        gliding = false;

        animationComponent.Blend("glide", 0f, .2f);
        animationComponent.Blend("fly", 1f, .2f);
	}

    if (!gliding && theSpeed > glideThreshold)
    {
        gliding = true;

        animationComponent.Blend("glide", 1f, .2f);
        animationComponent.Blend("fly", 0f, .2f);
        // Speed 0 holds the glide clip on one pose.
        glide.speed = 0;

 
    }



	}
}
