/*
 * Requests a 60 fps target frame rate in Awake and records the real time since startup in Start.
 */
using UnityEngine;
 
 
 
 
public class FPSManager : MonoBehaviour
 
{
    float m_LastUpdateShowTime = 0f;   //上一次更新帧率的时间;
 
    int m_FrameUpdate = 0;   //处理的帧数;
    float m_FPS = 0f;   //帧率
 
    float m_UpdateShowDeltaTime = 0.01f;   //更新帧率的时间间隔；
 
 
    void Awake()
 
   {
        Application.targetFrameRate = 60;
 
 
    }
 
    void Start()
    {
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
 
    }
 
 
}
