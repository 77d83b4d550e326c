// Stand-in for NGUI's UIPlayTween: plays all tweens on tweenTarget; when they have all stopped,
// sends callWhenFinished to eventReceiver (the inspector wiring of NGUI's finished event).
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public GameObject eventReceiver;
    public string callWhenFinished;
    bool mPlaying;

    GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    public void Play(bool forward)
    {
        foreach (UITweener tw in target.GetComponents<UITweener>()) tw.Play(forward);
        mPlaying = true;
    }

    void Update()
    {
        if (!mPlaying) return;
        foreach (UITweener tw in target.GetComponents<UITweener>())
            if (tw.enabled) return;
        mPlaying = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }
}
