/*
 * Makes an object wander over a mesh collider with iTween. It picks random nearby points, pauses
 * between moves, and keeps its height on the surface. At start it can spawn clones of itself that
 * wander independently. When it leaves the mesh or enters another trigger, its named tween is
 * stopped and it walks back to the last point it started from. Each finished move, forward or
 * back, schedules the next random point.
 */
using UnityEngine;

public class Wandering : MonoBehaviour
{
    public string wandererID;
    public GameObject wanderMesh;
    public float speed, pauseTime, pauseTimeVariation;
    public int clones;
    /// <summary>
    /// Half-width of the square around the current position from which new targets are drawn.
    /// </summary>
    public float WANDER_RANGE = 20;
    /// <summary>
    /// Position at the start of the current move; the backtrack destination.
    /// </summary>
    Vector3 backtrackPoint;
    /// <summary>
    /// Stops Update from restarting the backtrack every frame while off the mesh.
    /// </summary>
    bool backtracking;

    void Start()
    {
        // Clones must be created before this object's own tween starts.
        CreateClones();
        iTween.Init(gameObject);
        NewRandomPoint();
    }

    void CreateClones()
    {
        for (int i = 0; i < clones; i++)
        {
            // Instantiate copies this component with its fields. The overrides below give each
            // clone its own name and ID, with clones set to 0 so clones do not clone again.
            GameObject Duck = (GameObject)Instantiate(gameObject);
            // A missed ray yields a zero point, so such a clone starts at x = z = 0.
            Vector3 pos = GetPointOnMesh().point;
            pos.y = wanderMesh.transform.position.y;
            Duck.transform.position = pos;

            ((Wandering)Duck.GetComponent("Wandering")).wandererID = wandererID + "_" + i;
            ((Wandering)Duck.GetComponent("Wandering")).name = wandererID + "_" + i;
            ((Wandering)Duck.GetComponent("Wandering")).wanderMesh = wanderMesh;
            ((Wandering)Duck.GetComponent("Wandering")).speed = speed;
            ((Wandering)Duck.GetComponent("Wandering")).clones = 0;
        }
    }

    void NewRandomPoint()
    {
        backtracking = false;
        // Records where this move starts, so a later backtrack returns here.
        backtrackPoint = gameObject.transform.position;
        SetNewTarget();
    }

    void SetNewTarget()
    {
        Vector3 target = GetPointOnMesh().point;
        // A missed raycast leaves hit.point at zero; then the target is pushed toward the world
        // origin from the backtrack point, 0.7 to 1.5 times WANDER_RANGE away. A backtrack point
        // at x = z = 0 has no such direction, and the target stays on it.
        if (target == Vector3.zero)
        {
            float mag = Mathf.Sqrt(backtrackPoint.x * backtrackPoint.x + backtrackPoint.z * backtrackPoint.z);
            Vector3 normal = mag == 0 ? Vector3.zero : new Vector3(-backtrackPoint.x / mag, 0, -backtrackPoint.z / mag);
            target = backtrackPoint + (normal * WANDER_RANGE * Random.Range(.7f, 1.5f));
        }

        Vector3 raycastLoc = target;
        // Casting down from 50 above snaps the target to the surface. On a miss the height is left
        // as is.
        raycastLoc.y += 50;
        Vector3 raycastDir = Vector3.down;
        RaycastHit hit;
        Ray loweredRay = new Ray(raycastLoc, raycastDir);
        if (wanderMesh.collider.Raycast(loweredRay, out hit, Mathf.Infinity))
        {
            target.y = hit.point.y;
        }

        // Speed varies 0.7–1.3 × speed; the pause, used as the tween delay, varies by
        // ±pauseTimeVariation.
        float speedValue = Random.Range(speed * .7f, speed * 1.3f);
        float iTweenPauseTime = pauseTime + Random.Range(-pauseTimeVariation, pauseTimeVariation);

        // Naming the tween with wandererID lets StopByName cancel it.
        iTween.MoveTo(gameObject, iTween.Hash("name", wandererID, "position", target, "speed", speedValue, "delay", iTweenPauseTime, "easetype", iTween.EaseType.easeInOutSine, "orienttopath", true, "looktime", 2, "oncomplete", "NewRandomPoint", "oncompletetarget", gameObject));
    }

    void Backtrack()
    {
        // Returns at base speed with no delay. Its completion clears backtracking through
        // NewRandomPoint.
        iTween.MoveTo(gameObject, iTween.Hash("name", wandererID, "position", backtrackPoint, "speed", speed, "easetype", iTween.EaseType.easeInOutSine, "orienttopath", true, "looktime", 2, "oncomplete", "NewRandomPoint", "oncompletetarget", gameObject));
        backtracking = true;
    }

    RaycastHit GetPointOnMesh()
    {
        // Casts from 100 above the object toward a random point level with it. The 200-unit ray
        // tests only the wander mesh.
        Vector3 start = gameObject.transform.position;
        start.y += 100;
        Vector3 random = new Vector3(Random.Range(-WANDER_RANGE, WANDER_RANGE), 0, Random.Range(-WANDER_RANGE, WANDER_RANGE));
        random += gameObject.transform.position;
        float maxDist = 100;

        Vector3 dir = random - start;
        Ray ray = new Ray(start, dir);
        RaycastHit hit;
        wanderMesh.collider.Raycast(ray, out hit, maxDist * 2);

        return hit;
    }

    void Update()
    {
        // Probes from one body height above down to one height below. A hit keeps the object on
        // the surface.
        Bounds bounds = gameObject.collider.bounds;
        float height = bounds.size.y;
        Vector3 raycaststart = gameObject.transform.position;
        raycaststart.y += height;
        Vector3 raycastdir = Vector3.down;
        Ray loweredRay = new Ray(raycaststart, raycastdir);
        RaycastHit hit;
        if (wanderMesh.collider.Raycast(loweredRay, out hit, height * 2))
        {
            Vector3 loweredp = gameObject.transform.position;
            loweredp.y = hit.point.y;
            gameObject.transform.position = loweredp;
        }
        else
        {
            // Off the mesh, the backtrack is started only once; the flag holds it until a new move
            // begins.
            if (!backtracking)
            {
                iTween.StopByName(wandererID);
                Backtrack();
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Any trigger other than the wander mesh forces a backtrack, even during one already
        // running.
        if(collision.gameObject.name != wanderMesh.name)
        {
            iTween.StopByName(wandererID);
            Backtrack();
        }
        
    }


    
}
