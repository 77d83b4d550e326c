/*
 * Drives a sample Timer: it starts a 3-second timer with two handlers that log "1" then "2" in
 * subscription order, and advances it by Time.deltaTime each frame.
 */
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    Timer test;
    void Start()
    {
        test = new Timer(3);
        test.tick += Test;
        test.tick += Test2;
        test.Start();
    }

    void Update()
    {
        test.Update(Time.deltaTime);
    }

    void OnDestory()
    {
        test.tick -= Test;
        test.tick -= Test2;
    }

    void Test()
    {
        Debug.Log("1");
    }

    void Test2()
    {
        Debug.Log("2");
    }
}
