/*
 * Every active instance drains the shared static heat by frame time.
 */
using UnityEngine;

public class SeagullSoundHeat : MonoBehaviour {

    public static float heat;

	void Start () {
        
	}
	
	void Update () {
        if (heat > 0)
            heat -= Time.deltaTime;
    }
}
