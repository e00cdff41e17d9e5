/*
 * Moves station passenger figures and drives their Animator through the integer "animint" state.
 * Start picks a behaviour by type. Walkers patrol back and forth over the numbered children of
 * path through a chain of Traverse coroutines. Sitting and idle figures are placed at point and
 * wait. Every figure waits until other code sets isloaded. MoveTowardsDoor then picks the nearest
 * entry of the static, shared possibleTargets list and walks to a point offset beside it, then to
 * the target position itself, and then deactivates. Type 4 figures only idle and drop this
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HumanMovement : MonoBehaviour {

    public Animator animator;
    public GameObject path;

    public string playingAnim;

    public GameObject[] checkpoints;
    /// <summary>
    /// Shared by every instance and filled elsewhere; MoveTowardsDoor reads element 0
    /// unconditionally, so it needs at least one entry once isloaded is true.
    /// </summary>
    public static List<GameObject> possibleTargets = new List<GameObject>();
    /// <summary>
    /// totalcp is the checkpoint count; nextcp is the index of the checkpoint currently being
    /// walked to.
    /// </summary>
    private int totalcp, nextcp;
    private float speed = 0.5f;
    /// <summary>
    /// True while the walker moves toward higher checkpoint indices.
    /// </summary>
    private bool increment;
    public bool isloaded;

    //Type 1 - Walking human
    //Type 2 - Sitting human
    //Type 3 - Idle human
    //Type 4 - Boundary human
    public int type;

    private GameObject target;

    /// <summary>
    /// Indexed in step with possibleTargets: distance is measured to target i's transform, but the
    /// walk goes to possibleTargetspos[i].
    /// </summary>
    public static Vector3[] possibleTargetspos;
    public static Vector3[] possibleTargetsrot;

    private Vector3 targetPos;
    private Vector3 targetRot;

    public float init_y;

    //IDLE TYPE VARIABLES
    public GameObject point;

    //TRAVERSE COROUTINE
    public static Coroutine traverseCoroutine;

    /// <summary>
    /// Snaps to point, waits one frame, switches to the idle animation, then starts
    /// MoveTowardsDoor, which waits until loading ends.
    /// </summary>
    IEnumerator IdleHumanInit()
    {
        transform.position = point.transform.position;
        transform.rotation = point.transform.rotation;
        yield return null;

        animator.SetInteger ("animint", 0);
        playingAnim = "idle";

        StartCoroutine(MoveTowardsDoor());

        yield return null; 
    }


    /// <summary>
    /// Polls every 0.2 s until isloaded; a sitting figure first plays the stand-up animation for
    /// 1.1 s.
    /// </summary>
    IEnumerator MoveTowardsDoor()
    {
        while (!isloaded)
        {
            yield return new WaitForSeconds(.2f);
        }
        
        if (type == 2)
        {
            animator.SetInteger ("animint", 3);
            playingAnim = "sittostand";
            yield return new WaitForSeconds(1.1f);
        }

        // The search seeds with element 0; the comparison is strict, so on a tie the earlier
        // element wins.
        float min = Vector3.Distance(transform.position, possibleTargets[0].transform.position);

        target = possibleTargets[0];
        targetPos = possibleTargetspos[0];
        targetRot = possibleTargetsrot[0];

        for (int i = 0; i < possibleTargets.Count; i++)
        {
            if (min > Vector3.Distance(transform.position, possibleTargets[i].transform.position))
            {
                min = Vector3.Distance(transform.position, possibleTargets[i].transform.position);
                target = possibleTargets[i];

                targetPos = possibleTargetspos[i];
                targetRot = possibleTargetsrot[i];
            }
        }

        Vector3 targetPosNochange = targetPos;

        // The first leg goes to a point 0.41 to 0.6 units along the target's right axis, so the
        // figure comes at the target from the side before the final leg.
        targetPos = targetPos + target.transform.right * UnityEngine.Random.Range(0.41f, 0.6f);
        while (Vector3.Distance(transform.position, targetPos) > 0.1f)
        { 
            // Copying the current height keeps movement horizontal and keeps LookRotation level.
            targetPos.y = transform.position.y;
            Vector3 direction = (targetPos - transform.position);
            Quaternion rotationTarget = Quaternion.LookRotation(direction.normalized);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotationTarget, Time.deltaTime * 5);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);

            if (animator.GetInteger ("animint") != 1)
            { 
                animator.SetInteger ("animint", 1);
                playingAnim = "walk";
            }
            yield return null;
        }

        targetPos = targetPosNochange;
        // The final leg stops within 0.2 units rather than 0.1.
        while (Vector3.Distance(transform.position, targetPos) > 0.2f)
        {
            targetPos.y = transform.position.y;
            Vector3 direction = (targetPos - transform.position);
            Quaternion rotationTarget = Quaternion.LookRotation(direction.normalized);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotationTarget, Time.deltaTime * 5);
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            if (animator.GetInteger ("animint") != 1)
            { 
                animator.SetInteger ("animint", 1);
                playingAnim = "walk";
            }
            yield return null;
        }

        // Deactivating the GameObject also stops this behaviour's coroutines.
        gameObject.SetActive(false);
        
        yield return null;
    }

    void OnDestroy()
    {
        animator.SetInteger ("animint", 0);
        playingAnim = "idle";
        animator.speed = 0;
        animator.StopPlayback();
    }

    /// <summary>
    /// Places the figure at point in the sitting pose and starts MoveTowardsDoor, which waits for
    /// isloaded.
    /// </summary>
    void SittingHumanInit()
    {
       try {
            transform.position = point.transform.position;
            transform.rotation = point.transform.rotation;

            animator.SetInteger ("animint", 2);
            playingAnim = "sit";

            StartCoroutine (MoveTowardsDoor ());
        } catch (System.Exception ex) {
            FeatureManager.handleException (ex.StackTrace.ToString ());
        }
    }

	// Use this for initialization
	void Start () 
	{
        // Resetting isloaded here makes every type wait for other code to mark loading done; speed
        // is in units per second.
        try {
            animator = GetComponent<Animator>();
            animator.speed = 1.5f;
            isloaded = false;
            speed = 0.5f;
            if (type == 1)
            {
                WalkingHumanInit();
            }
            else if (type == 2)
            {
                SittingHumanInit();
            }
            else if (type == 3)
            {
                StartCoroutine(IdleHumanInit());
            }
            else if (type == 4)
            {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";

                // Removes only this component after 0.2 s and leaves the figure idling in place.
                Destroy(gameObject.GetComponent<HumanMovement>(), 0.2f);
            }
        } catch (System.Exception ex) {
            FeatureManager.handleException (ex.StackTrace.ToString ());
        }
	}

    /// <summary>
    /// Moves along the current facing at speed. While lerpfloat climbs 0.02 per frame (about 50
    /// frames), it slerps from from's rotation toward to; after that it faces to with LookAt. Every
    /// call shown passes the walker itself as from, so each slerp starts from its current rotation.
    /// The loop ends within 1 unit of to, or at the next test once loading is done and targets
    /// exist.
    /// </summary>
    IEnumerator Traverse(GameObject from, GameObject to)
    {
        Quaternion targetRotation = Quaternion.LookRotation(to.transform.position - from.transform.position);

        float lerpfloat = 0;

        yield return null;
        bool check = true;

        while ((Vector3.Distance(gameObject.transform.position, to.transform.position) > 1) && check)
        {
            if (possibleTargets.Count > 0 && isloaded)
            {
                check = false;
            }
            if (animator.GetInteger ("animint") != 1)
            { 
                animator.SetInteger ("animint", 1);
                playingAnim = "walk";
            }
            lerpfloat += .02f;
            transform.position += transform.forward * speed * Time.deltaTime;
            if (lerpfloat > 1)
            {
                transform.LookAt(to.transform.position);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(from.transform.rotation, targetRotation, lerpfloat);
            }
            yield return null;
        }

        // Ping-pong over the checkpoints: with 4 of them, nextcp runs 0,1,2,3; on reaching 3 it
        // becomes 2 and the direction flips, and on reaching 0 going down it becomes 1 and flips
        // back.
        if (increment)
        {
            if (nextcp < totalcp - 1)
            {
                nextcp += 1;
            }
            else
            {
                nextcp = nextcp - 1;
                increment = false;
            }
        }
        else
        {
            if (nextcp > 0)
            {
                nextcp = nextcp - 1;
            }
            else
            {
                nextcp = nextcp + 1;
                increment = true;
            }
        }

        // Each leg starts the next as a new coroutine, so the static traverseCoroutine holds only
        // the most recent one started by any walker.
        if (!isloaded)
        {
            traverseCoroutine = StartCoroutine(Traverse(this.gameObject, checkpoints[nextcp]));
        }
        else
        {
            if (possibleTargets.Count > 0)
            {
                StartCoroutine(MoveTowardsDoor());
            }
            else
            {
                traverseCoroutine = StartCoroutine(Traverse(this.gameObject, checkpoints[nextcp]));
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren counts path's own transform too, hence total - 1. Checkpoints must
    /// be direct children named "0", "1" and so on. The walk starts toward the nearest one.
    /// </summary>
    void WalkingHumanInit()
    {
        try {
        nextcp = 0;
        increment = true;

        int total = path.GetComponentsInChildren <Transform>().Length;
        checkpoints = new GameObject[total - 1];

        for (int i = 0; i < checkpoints.Length; i++)
        {
            checkpoints[i] = path.transform.FindChild("" + i).gameObject;
        }
        float min = Vector3.Distance(transform.position, checkpoints[0].transform.position);

        nextcp = 0;
        totalcp = checkpoints.Length;

        for (int i = 1; i < checkpoints.Length; i++)
        {
            if (min > Vector3.Distance(transform.position, checkpoints[i].transform.position))
            {
                min = Vector3.Distance(transform.position, checkpoints[i].transform.position);
                nextcp = i;
            }
        }

        traverseCoroutine = StartCoroutine(Traverse(this.gameObject, checkpoints[nextcp]));
        } catch (System.Exception ex) {
            FeatureManager.handleException (ex.StackTrace.ToString ());
        }
    }
}
