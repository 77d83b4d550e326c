/*
 * A one-shot timer driven by its caller. Update adds the given delta only while running and raises
 * tick once when the total exceeds the trigger time, then stops. Stop and Continue pause and
 * resume without resetting the total; Restart zeroes it.
 */
using UnityEngine;

public class Timer
{
    public delegate void EventHandler();
    public event EventHandler tick;

    float f_CurTime;
    float f_TriggerTime;
    bool b_Tricking;

    public Timer(float second)
    {
        f_CurTime = 0f;
        f_TriggerTime = second;
    }

    public void Start()
    {
        b_Tricking = true;
    }

    public void Update(float deltaTime)
    {
        if (b_Tricking)
        {
            f_CurTime += deltaTime;

            // The comparison is strict, so a 3-second timer fires on the first update where the
            // accumulated time goes past 3.
            if (f_CurTime > f_TriggerTime)
            {
                b_Tricking = false;
                tick();
            }
        }
    }

    public void Stop()
    {
        b_Tricking = false;

    }

    public void Continue()
    {
        b_Tricking = true;

    }

    public void Restart()
    {
        b_Tricking = true;
        f_CurTime = 0;
    }

    public void ResetTriggerTime(float second)
    {
        f_TriggerTime = second;

    }

}
