/*
 * Gives local clock time in seconds and seconds since the class initialised.
 */
using UnityEngine;

public static class SystemTime
{
    public static double time
    {
        get
        {
            long newTime = System.DateTime.Now.Ticks;
            // DateTime ticks are 100 nanoseconds, so multiplying by 1e-7 yields seconds.
            return newTime * 0.0000001;
        }
    }

    private static double _timeAtLaunch = SystemTime.time;
    public static double timeSinceLaunch
    {
        get
        {
            return SystemTime.time - _timeAtLaunch;
        }
    }
}
