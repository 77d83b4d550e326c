// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget on the object (or below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIWidget mWidget;

    UIWidget widget
    {
        get
        {
            if (mWidget == null) mWidget = GetComponent<UIWidget>();
            if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
            return mWidget;
        }
    }

    public float value
    {
        get { return widget != null ? widget.alpha : 1f; }
        set { if (widget != null) widget.alpha = value; }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

    /// <summary>
    /// Zero duration takes effect on the next Update here; NGUI's Begin applies it at once.
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tw = Prepare<TweenAlpha>(go, duration);
        tw.from = tw.value;
        tw.to = alpha;
        return tw;
    }
}
