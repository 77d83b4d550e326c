// Stand-in for the iTween plug-in: a component that moves or scales its object over time,
// then sends oncomplete to oncompletetarget and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad }

    public static class Defaults
    {
        public static bool isLocal;
    }

    bool scale, isLocal, started, hasLook;
    Vector3 from, to, lookTarget;
    float time = 1f, delay, elapsed;
    /// <summary>
    /// Without an easeType key the stub moves linearly, unlike iTween, whose default ease is
    /// easeOutExpo; only linear and easeOutQuad exist here.
    /// </summary>
    EaseType ease = EaseType.linear;
    string onComplete;
    object onCompleteParams;
    GameObject onCompleteTarget;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, false, position, time, null);
    }

    // Keys read: position, time, delay, easeType, looktarget, oncomplete, oncompleteparams, oncompletetarget.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, false, (Vector3)args["position"], args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f, args);
    }

    // Jumps to scale at once and scales back to the current local scale over time.
    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        iTween tw = Launch(target, true, target.transform.localScale, time, null);
        tw.from = scale;
        tw.started = true;
        target.transform.localScale = scale;
    }

    static iTween Launch(GameObject target, bool scale, Vector3 value, float time, Hashtable args)
    {
        // A new tween of the same kind replaces a running one, as in iTween.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.scale != scale) continue;
            old.enabled = false;
            Destroy(old);
        }
        iTween tw = target.AddComponent<iTween>();
        tw.scale = scale;
        tw.to = value;
        tw.time = time;
        // An islocal key is ignored here, unlike iTween, where it overrides Defaults.isLocal for
        // that tween.
        tw.isLocal = Defaults.isLocal;
        if (args != null)
        {
            if (args.Contains("delay")) tw.delay = Convert.ToSingle(args["delay"]);
            if (args.Contains("easeType")) tw.ease = (EaseType)args["easeType"];
            // The looktarget value must be a Vector3 here; iTween also accepts a Transform.
            if (args.Contains("looktarget")) { tw.hasLook = true; tw.lookTarget = (Vector3)args["looktarget"]; }
            tw.onComplete = args["oncomplete"] as string;
            tw.onCompleteParams = args["oncompleteparams"];
            tw.onCompleteTarget = args["oncompletetarget"] as GameObject;
        }
        return tw;
    }

    Vector3 position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!started)
        {
            started = true;
            from = position;
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        float e = ease == EaseType.easeOutQuad ? 1f - (1f - t) * (1f - t) : t;
        Vector3 v = Vector3.Lerp(from, to, e);
        if (scale) transform.localScale = v; else position = v;
        if (hasLook)
        {
            Vector3 dir = lookTarget - transform.position;
            if (dir.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(dir);
        }
        if (t < 1f) return;
        enabled = false;
        Destroy(this);
        if (string.IsNullOrEmpty(onComplete)) return;
        GameObject receiver = onCompleteTarget != null ? onCompleteTarget : gameObject;
        if (onCompleteParams != null) receiver.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
        else receiver.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
    }
}
