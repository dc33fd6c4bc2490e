/*
 * Moves the object along a named iTween path on its own clock: each frame the elapsed fraction of
 * the loop is turned into a position with PutOnPath. A hidden "ghost" object kept 1% further along
 * lets the object face its direction of travel. Speed eases toward a target set when waypoint
 * steps are passed. Elapsed time is rescaled on each speed change so the position does not jump.
 * At the end of a loop a new path is drawn.
 */
using UnityEngine;

[System.Serializable]
public class WaypointSpeed
{
    /// <summary>
    /// Node index whose step sets the target speed to this entry's speed.
    /// </summary>
    public int  Waypoint;
    public float speed;
}

[System.Serializable]
public class PathChoice
{
    public string pathName;
    /// <summary>
    /// Chance out of 100 for this path, tried in array order by the path selection.
    /// </summary>
    public int percent;
}
public class BirdLoop_Advance : MonoBehaviour {

    public float speed, acceleration;
    public PathChoice[] paths;
    public WaypointSpeed[] AdvanceSpeedControl;
    public bool randomSpeed;
    public float randomSpeedVariation;

    private float originalSpeed;
    private string currentPath;
    private float pathPercent;
    private float timeTraveled;
    private GameObject lookAtTarget;
    private float loopTime;
    private float targetSpeed;
    private float stepSize;
    private int currentStep;

    void Start()
    {
        lookAtTarget = new GameObject("ghost");
        originalSpeed = speed;
        targetSpeed = speed;
        // Begins at a random point of the loop, with elapsed time set to match so the first Update
        // keeps that position.
        pathPercent = Random.value;
        currentPath = PathSelector();
        loopTime = iTween.PathLength(iTweenPath.GetPath(currentPath)) / speed;
        timeTraveled = loopTime * pathPercent;
        // Node n maps to fraction n × stepSize; 5 nodes give 0.25.
        stepSize = 1f / (iTweenPath.GetPath(currentPath).Length - 1);
        iTween.PutOnPath(gameObject, iTweenPath.GetPath(currentPath), pathPercent);
        iTween.PutOnPath(lookAtTarget, iTweenPath.GetPath(currentPath), pathPercent + .01f);
    }

    void Init()
    {
        currentPath = PathSelector();
        loopTime = iTween.PathLength(iTweenPath.GetPath(currentPath)) / speed;
        stepSize = 1f / (iTweenPath.GetPath(currentPath).Length - 1);
        iTween.PutOnPath(gameObject, iTweenPath.GetPath(currentPath), 0f);
        iTween.PutOnPath(lookAtTarget, iTweenPath.GetPath(currentPath), .01f);
    }

    void LoopComplete()
    {
        currentStep = 0;
        timeTraveled = 0;
        pathPercent = 0;
        Init();
    }

    void Update()
    {
        if (speed != targetSpeed)
        {
            SpeedUpdate();
        }

        timeTraveled += Time.deltaTime;
        pathPercent = (timeTraveled / loopTime);
        iTween.PutOnPath(lookAtTarget, iTweenPath.GetPath(currentPath), pathPercent + .01f);
        iTween.PutOnPath(gameObject, iTweenPath.GetPath(currentPath), pathPercent);
        gameObject.transform.LookAt(lookAtTarget.transform);

        // At most one step fires per frame. After Start's random placement, the steps below the
        // starting fraction are checked one per frame until currentStep catches up.
        if (pathPercent > currentStep * stepSize)
        {
            SpeedCheck(currentStep);
            currentStep++;
        }

        // The current speed carries into the next loop; only time, step and path are reset.
        if (pathPercent >= 1)
        {
            LoopComplete();
        }
    }

    void SpeedCheck(int index)
    {
        if (randomSpeed)
        {
            SpeedChange(Random.Range(originalSpeed - randomSpeedVariation, originalSpeed + randomSpeedVariation));
        }
        else
        {
            // Every entry matching the index sets the target, so with duplicates the last one
            // wins.
            for (int i = 0; i < AdvanceSpeedControl.Length; i++)
            {
                if (AdvanceSpeedControl[i].Waypoint == index)
                {
                    SpeedChange(AdvanceSpeedControl[i].speed);
                }
            }
        }
    }

    void SpeedChange(float newSpeed)
    {
        targetSpeed = newSpeed;
    }

    void SpeedUpdate()
    {
        // Approaches the target by a fraction of the gap each frame: speed 10, target 20,
        // deltaTime 0.02, acceleration 5 gives 11.
        float newSpeed = speed + ((targetSpeed - speed) * Time.deltaTime * acceleration);
        float multiplier;
        // Within 1 of the target the speed snaps to it, ending the easing.
        if (Mathf.Abs(targetSpeed - speed) < 1f)
        {
            multiplier = targetSpeed / speed;
            speed = targetSpeed;
        }
        else
        {
            multiplier = newSpeed / speed;
            speed = newSpeed;
        }

        // Keeps pathPercent, which equals timeTraveled × speed / length, unchanged. Length 100,
        // speed 10→20, time 5→2.5: both give 0.5.
        timeTraveled /= multiplier;
        loopTime = iTween.PathLength(iTweenPath.GetPath(currentPath)) / speed;
    }

    string PathSelector()
    {
        // Each entry's draw covers only the share left by earlier entries, so each path gets its
        // percent out of 100. With 30 and 70, the first wins draws 0–29, and the second always
        // wins the 0–69 draw. If no entry is picked, the first is used.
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
