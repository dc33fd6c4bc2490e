/*
 * Sends the object along a chosen iTween path with a linear MoveTo. When the tween completes, the
 * completion callback starts another MoveTo on a newly drawn path, so the object keeps touring
 * paths.
 */
using UnityEngine;

public class BirdLoop_simple : MonoBehaviour {

    public float speed;
    public PathChoice[] paths;

    void Start()
    {
        Init();
    }

    void Init()
    {
        // The oncomplete handler is looked up on this gameObject by name; renaming LoopComplete
        // breaks the loop.
        iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(PathSelector()), "speed", speed, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "orienttopath", true, "looktime", 2, "oncomplete", "LoopComplete", "oncompletetarget", gameObject));
    }

    void LoopComplete()
    {
        Init();
    }

    string PathSelector()
    {
        // Each entry gets its percent out of 100, because later draws range only over what is
        // left. Falls back to the first path.
        int currentBase = 100;
        int random;
        string chosenPath = string.Empty;

        for(int i = 0; i < paths.Length; i++)
        {
            random = Random.Range(0, currentBase);

            if (random < paths[i].percent)
            {
                
                chosenPath = paths[i].pathName;
                break;
            }
            else
            {
                currentBase -= paths[i].percent;
            }
        }
        if (chosenPath == string.Empty)
        {
            chosenPath = paths[0].pathName;
        }

        return chosenPath;
    }
}
