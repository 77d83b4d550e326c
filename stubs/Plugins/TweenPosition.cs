// Stand-in for NGUI's TweenPosition: tweens the (local or world) position from -> to.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }

    /// <summary>
    /// Zero duration moves on the next Update here; NGUI's Begin moves at once.
    /// </summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace = false)
    {
        TweenPosition tw = Prepare<TweenPosition>(go, duration);
        tw.worldSpace = worldSpace;
        tw.from = tw.value;
        tw.to = pos;
        return tw;
    }
}
