// Stand-in for NGUI's UICamera: marks the camera that shows the UI; mainCamera is the first enabled one.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in list)
            {
                Camera cam = c.GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return null;
        }
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}
