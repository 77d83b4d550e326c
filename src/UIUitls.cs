/*
 * Fades an object in or out: any existing TweenAlpha is destroyed so Begin starts fresh, then the
 * object is activated and tweened to alpha 1 or 0.
 */
using UnityEngine;

//UI helpers
public static class UIUitls
{

    /// <summary>
    /// 开始播放特效
    /// </summary>
    public static TweenAlpha ShowDialog(GameObject go, bool state,float duration)
    {
        TweenAlpha tweenA = go.GetComponent<TweenAlpha>();
        if (tweenA != null)
        {
            tweenA.enabled = false;
            GameObject.DestroyImmediate(tweenA);
        }

        float toAlpha = state ? 1 : 0;

        go.SetActive(true);
        return TweenAlpha.Begin(go, duration, toAlpha);
    }
}
