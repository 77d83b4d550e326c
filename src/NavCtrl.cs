/*
 * Drives a character along a NavMesh without letting the NavMeshAgent move the transform itself.
 * The agent is enabled lazily by the first path, sample or destination request, with position and
 * rotation updates turned off, so it only plans. Each frame with canUpdateNav set, UpdateNav hands
 * the agent's nextPosition to CharacterSystem. While on an off-mesh link it instead steers toward
 * the nearest jump trigger. BeginNav sets the destination, and the cached positions are drawn as
 * gizmos.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class NavCtrl : MonoBehaviour {
    CharacterSystem cs;
    /// <summary>
    /// Set once the agent has been switched on here; it blocks re-enabling an agent that was later
    /// turned off.
    /// </summary>
    bool hasNav = false;
    public Vector3 cachePos;
public Vector3 setPos;
    public Action resetPath;
    public bool shouldWarp = false;
    public bool canUpdateNav = false;
    /// <summary>
    /// Unit direction toward the nearest jump trigger, kept for the whole off-mesh link crossing.
    /// </summary>
    Vector3? cacheVec4CrossJumper;
    public bool showGizmos = false;
	// Use this for initialization
	void Awake () {
        cs = GetComponent<CharacterSystem>();
	}

    public NavMeshPath GetNMPath(Vector3 target)
    {
        // First use enables the agent in planning-only mode; if the agent is disabled after that,
        // the check below returns null.
        if (!GetComponent<NavMeshAgent>().enabled && !hasNav)
        {
            GetComponent<NavMeshAgent>().updatePosition = false;
            GetComponent<NavMeshAgent>().updateRotation = false;
            GetComponent<NavMeshAgent>().enabled = true;
            hasNav = true;
        }
        if (!GetComponent<NavMeshAgent>().enabled)
            return null;
        NavMeshPath path = new NavMeshPath();
        GetComponent<NavMeshAgent>().CalculatePath(target, path);
       return path;
    }

    public bool GetPosInNav(Vector3 pos,out Vector3 posInNav)
    {
        if (!GetComponent<NavMeshAgent>().enabled && !hasNav)
        {
            GetComponent<NavMeshAgent>().updatePosition = false;
            GetComponent<NavMeshAgent>().updateRotation = false;
            GetComponent<NavMeshAgent>().enabled = true;
            hasNav = true;
        }
        posInNav = new Vector3();
        NavMeshHit hit;
        // Searches within 3 units of pos; on a miss posInNav stays the zero vector and false is
        // returned.
        bool result = NavMesh.SamplePosition(pos, out hit, 3f, NavMesh.AllAreas);
        if(result)
        {
            posInNav = hit.position;
        }
        return result;
    }

    public void BeginNav(Vector3 pos)
    {
        setPos = pos;
        if (!GetComponent<NavMeshAgent>().enabled&&!hasNav)
        {
            GetComponent<NavMeshAgent>().updatePosition = false;
            GetComponent<NavMeshAgent>().updateRotation = false;
            GetComponent<NavMeshAgent>().enabled = true;
            hasNav = true;
            Debug.Log("FC "+Time.frameCount+" isOnMesh "+ GetComponent<NavMeshAgent>().isOnNavMesh + " isOffMesh " + GetComponent<NavMeshAgent>().isOnOffMeshLink
                + " status " + GetComponent<NavMeshAgent>().pathStatus);
        }
        // The destination is skipped while the motor is pausing or resuming navigation, or the
        // agent is off the mesh, but cachePos is still updated.
        if(!GetComponent<CharacterMotor>().pauseNav&&
            !GetComponent<CharacterMotor>().resumeNav && GetComponent<NavMeshAgent>().isOnNavMesh)
        GetComponent<NavMeshAgent>().SetDestination(pos);
        cachePos = pos;
        // cacheNavPos is only refreshed when it already holds a value.
        if(GetComponent<CharacterMotor>().cacheNavPos!=null)
        GetComponent<CharacterMotor>().cacheNavPos = cachePos;
        // A new destination drops any path reset queued earlier.
        resetPath = null;
    }
    void Update()
    {
        if(canUpdateNav)
        UpdateNav();
    }

    /// <summary>
    /// Returns the bounds center of the nearest BoxCollider under the "JumpTriggers" object, or
    /// null when that object is missing or has no colliders.
    /// </summary>
    public Vector3? FindNearestJumpper()
    {
        GameObject jumpTriggerRoot = GameObject.Find("JumpTriggers");
        Vector3? ret = null;
        if(jumpTriggerRoot!=null)
        {
            BoxCollider[] tiggers = jumpTriggerRoot.GetComponentsInChildren<BoxCollider>();
            float min = Single.MaxValue;
            foreach (var item in tiggers)
            {
                if((item.bounds.center-gameObject.transform.position).magnitude<min)
                {
                    min = (item.bounds.center - gameObject.transform.position).magnitude;
                    ret = item.bounds.center;
                }
            }
        }
        return ret;
    }

    public void UpdateNav()
    {
        if(hasNav)
        {
            // When the motor resumes navigation this frame, nothing else moves the character.
            if (GetComponent<CharacterMotor>().TryToResumeNav())
                return;
            if (GetComponent<NavMeshAgent>().isOnOffMeshLink)
            {
                // Computed once per link: an offset of (3,0,4) to the jumper becomes direction
                // (0.6,0,0.8).
                if(cacheVec4CrossJumper==null)
                {
                   Vector3? nearestJumper = FindNearestJumpper();
                    if(nearestJumper!=null)
                    {
                        cacheVec4CrossJumper = nearestJumper - gameObject.transform.position;
                        cacheVec4CrossJumper = ((Vector3)cacheVec4CrossJumper).normalized;
                    }
                }
                if(cacheVec4CrossJumper!=null)
                {
                    GetComponent<CharacterSystem>().MoveToPositionVec((Vector3)cacheVec4CrossJumper, 1f);
                }
            }
            else
            {
                // Leaving the link clears the direction so the next link picks its own jumper.
                cacheVec4CrossJumper = null;
                if (resetPath != null)
            {
                resetPath();
                resetPath = null;
            }
            // Because the agent does not drive the transform, Warp snaps it back to where the
            // character really is.
            if (shouldWarp)
            {
                shouldWarp = false;
                GetComponent<NavMeshAgent>().Warp(transform.position);
            }
            // Passes the controller's current speed along with the agent's next step.
            GetComponent<CharacterSystem>().MoveToPositionNav(GetComponent<NavMeshAgent>().nextPosition, 1f,cs.motor.controller.velocity.magnitude);
            }
            
        }
    }

    public Vector3? nxtNavPos
    {
        get
        {
            // Returns null when no NavMeshAgent is attached.
            if(GetComponent<NavMeshAgent>()==null)
            {
                return null;
            }
            return GetComponent<NavMeshAgent>().nextPosition;
        }
    }

    void OnDrawGizmos()
    {
        if (!showGizmos)
            return;
        Gizmos.color = Color.black;
        if(nxtNavPos!=null)
        Gizmos.DrawCube((Vector3)nxtNavPos, Vector3.one * 2);
        Gizmos.color = Color.green;
        Gizmos.DrawCube(setPos, Vector3.one * 2);
        Gizmos.color = Color.magenta;
        Gizmos.DrawCube(cachePos, Vector3.one * 2);
    }
}
