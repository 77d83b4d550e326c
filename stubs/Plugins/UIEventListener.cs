// Stand-in for NGUI's UIEventListener: delegates for the press/click messages a widget receives.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    void OnClick() { if (onClick != null) onClick(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    // A tap on the widget as NGUI's UICamera delivers it: OnPress(true), OnPress(false), OnClick.
    // Hidden widgets cannot be touched; returns whether the tap was delivered.
    public static bool Press(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
