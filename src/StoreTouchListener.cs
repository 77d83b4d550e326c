/*
 * Routes every press and release on this object's UIEventListener to closing the store, and keeps
 * the static isPressed flag true only while the press is held.
 */
using UnityEngine;

public class StoreTouchListener : MonoBehaviour
{
    public Store store;
    public static bool isPressed=false;
	// Use this for initialization
    void Start()
    {
        GetComponent<UIEventListener>().onPress = OnPressScreen;
    }

    void OnPressScreen(GameObject obj, bool state)
    {
        // A destroyed store compares as false here, so closing is skipped.
        if (store)
        {
            store.CloseStore();
        }
        if (state)
        {
            isPressed = true;
        }
        else
        {
            isPressed = false;
        }
    }
}
