// Stand-in for NGUI's UITweener: moves a factor 0..1 over duration each frame and samples the tween.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public float duration = 1f;
    [SerializeField] float mFactor;
    [SerializeField] float mDirection = 1f;

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    protected virtual void Update()
    {
        mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
        bool done = false;
        if (style == Style.Loop)
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        else
        {
            done = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
        }
        mFactor = Mathf.Clamp01(mFactor);
        OnUpdate(mFactor);
        // A finished one-shot tween switches itself off, as NGUI's do.
        if (done) enabled = false;
    }

    protected abstract void OnUpdate(float factor);

    // Gets or adds the tween on go and sets it to play once forward from the start.
    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = go.GetComponent<T>();
        if (tw == null) tw = go.AddComponent<T>();
        tw.style = Style.Once;
        tw.duration = duration;
        tw.mFactor = 0f;
        tw.mDirection = 1f;
        tw.enabled = true;
        return tw;
    }
}
