/*
 * Mirrors the fields of a NewAIState onto a MonoBehaviour so they show as plain serialized values.
 * A caller passes the state to UpdateInfo, which copies the shared fields and, for an
 * ArrivePosition, also its navigation data and the live position.
 */
using UnityEngine;
using System;

public class AIStateInfo : MonoBehaviour {

    public string tag;
    public long id;
    public int priority;
    public long nxtId;
    public string tagInstance;
    public Nullable<float> startTime;
    public Nullable<float> enterTime;
    public Nullable<float> runningTime;
    public bool bPaused;
    public bool bStopped;
    [Space()]
    public Vector3 pos;
    public Vector3 posInNav;
    public bool hasGotTarget;
    public Nullable<float> nxtThinkTime;
    public float thinkInterval = 0.5f;
    public Vector3 targetPos;
    public Vector3 curPos;
    public void UpdateInfo(NewAIState state)
    {
        tag = state.tag;
        id = state.id;
        priority = state.priority;
        // nxtId is read from the NewAIState class, not from the passed state, so every instance
        // shows the same counter.
        nxtId = NewAIState.nxtId;
        tagInstance = state.tagInstance;
        startTime = state.startTime;
        enterTime = state.enterTime;
        runningTime = state.runningTime;
        bPaused = state.bPaused;
        bStopped = state.bStopped;
        // Navigation fields are written only for ArrivePosition states; for any other state they
        // keep whatever was last copied.
        if(state is ArrivePosition)
        {
            ArrivePosition ap = state as ArrivePosition;
            pos = ap.pos;
            posInNav = ap.posInNav;
            hasGotTarget = ap.hasGotTarget;
            nxtThinkTime = ap.nxtThinkTime;
            thinkInterval = ap.thinkInterval;
            // targetPos is nullable on the state; when it is null the previously shown value stays
            // in place.
            if(ap.targetPos!=null)
            targetPos = (Vector3)ap.targetPos;
            // Read from the transform reached through ap.pp.sm each call, so it reflects the
            // current position rather than a stored one.
            curPos = (ap.pp.sm).transform.position;
        }
    }
}
