// Stand-in for the Unity engine: Time, advanced by Engine.Frame in fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Real;

        public static float deltaTime { get; private set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = fixedDeltaTime * timeScale;
            // realtimeSinceStartup grows by fixedDeltaTime each frame rather than by wall-clock
            // time as in Unity.
            s_Time += deltaTime; s_Real += fixedDeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_Real = 0; frameCount = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f; deltaTime = 0.02f;
        }
    }
}
