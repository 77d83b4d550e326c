/*
 * Static switch that hides and locks the cursor when set true, and shows and frees it when false;
 * the getter returns the last value set.
 */
using UnityEngine;

public static class MouseLock {
    static bool mouseLocked = false;
    static public bool MouseLocked {
        get {
            return mouseLocked;
        }
        set {
            mouseLocked = value;
            Cursor.visible = !value;
            if (Cursor.visible == true)
            {
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
        }
    }
}
