/*
 * Runs the same self-timed path loop as the advanced bird script: a look-ahead ghost sets the
 * facing, and speed is eased with elapsed time rescaled. Here each path option carries its own
 * waypoint speed table, and that table is read for whichever path is current. Each loop draws a
 * path by percent. When the loop ends, time, step and path reset, and the current speed is kept.
 */
using UnityEngine;

[System.Serializable]
public class PathControl
{
    /// <summary>
    /// Must match an iTweenPath name; it is also the key for finding this option's speed table.
    /// </summary>
    public string pathName;
    public int percent;
    /// <summary>
    /// Speed targets keyed by node index, used only while this path is current.
    /// </summary>
    public WaypointSpeed[] AdvanceSpeedControl;
}

public class BirdLoop_SuperAdvance : MonoBehaviour {

    public float speed, acceleration;
    public PathControl[] pathOptions;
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
        // Random start fraction; timeTraveled is derived from it so the position holds on the
        // first frame.
        pathPercent = Random.value;
        currentPath = PathSelector();
        loopTime = iTween.PathLength(iTweenPath.GetPath(currentPath)) / speed;
        timeTraveled = loopTime * pathPercent;
        // Node spacing as a path fraction, e.g. 4 nodes give 1/3.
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
        // The ghost is placed 0.01 ahead before the bird turns toward it.
        iTween.PutOnPath(lookAtTarget, iTweenPath.GetPath(currentPath), pathPercent + .01f);
        iTween.PutOnPath(gameObject, iTweenPath.GetPath(currentPath), pathPercent);
        gameObject.transform.LookAt(lookAtTarget.transform);

        // Steps advance one per frame, so steps skipped by a random start are checked over the
        // following frames.
        if (pathPercent > currentStep * stepSize)
        {
            SpeedCheck(currentStep);
            currentStep++;
        }

        if (pathPercent >= 1)
        {
            LoopComplete();
        }
    }

    void SpeedCheck(int index)
    {
        // The random mode ignores the tables and picks a speed within originalSpeed ±
        // randomSpeedVariation at every step.
        if (randomSpeed)
        {
            SpeedChange(Random.Range(originalSpeed - randomSpeedVariation, originalSpeed + randomSpeedVariation));
        }
        else
        {
            // All options named like the current path have their tables scanned. Within them, the
            // last entry matching the index sets the target.
            for (int i = 0; i < pathOptions.Length; i++)
            {
                if (pathOptions[i].pathName == currentPath)
                {
                    for (int j = 0; j < pathOptions[i].AdvanceSpeedControl.Length; j++)
                    {
                        if (pathOptions[i].AdvanceSpeedControl[j].Waypoint == index)
                        {
                            SpeedChange(pathOptions[i].AdvanceSpeedControl[j].speed);
                        }
                    }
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
        // Moves speed toward the target by gap × deltaTime × acceleration; the gap shrinks each
        // frame.
        float newSpeed = speed + ((targetSpeed - speed) * Time.deltaTime * acceleration);
        float multiplier;
        // Snaps once the gap is under 1. The ratio of new to old speed is kept for rescaling time.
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

        // Dividing time by the speed ratio keeps timeTraveled / loopTime fixed. Doubling speed
        // halves both time and loopTime.
        timeTraveled /= multiplier;
        loopTime = iTween.PathLength(iTweenPath.GetPath(currentPath)) / speed;
    }

    string PathSelector()
    {
        // Conditional draws: entry i wins if a draw in [0, remaining base) falls below its
        // percent. Otherwise its percent leaves the base. Percents 50, 50 give each half. If
        // nothing wins, the first option is used.
        int currentBase = 100;
        int random;
        string chosenPath = string.Empty;

        for (int i = 0; i < pathOptions.Length; i++)
        {
            random = Random.Range(0, currentBase);

            if (random < pathOptions[i].percent)
            {

                chosenPath = pathOptions[i].pathName;
                break;
            }
            else
            {
                currentBase -= pathOptions[i].percent;
            }
        }
        if (chosenPath == string.Empty)
        {
            chosenPath = pathOptions[0].pathName;
        }

        return chosenPath;
    }
}
