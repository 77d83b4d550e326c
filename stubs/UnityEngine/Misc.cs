// Stand-in for the Unity engine: Screen, Cursor and Gizmos (gizmos draw nothing).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
