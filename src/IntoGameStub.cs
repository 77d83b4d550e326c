/*
 * On wake, finds the scene object named MainLoop or creates one, adds a MainLoop component to it,
 * then spawns the uiSetting prefab.
 */
using UnityEngine;

public class IntoGameStub : MonoBehaviour {

    public GameObject uiSetting;

    void Awake()
    {
        Introduce();
    }

    private void Introduce()
    {
        //创建核心对象mainloop
        GameObject mainloop = GameObject.Find("MainLoop");
        if (mainloop == null)
        {
            mainloop = new GameObject("MainLoop");
        }
        mainloop.AddComponent<MainLoop>();

        GameObject.Instantiate(uiSetting);
    }
}
