// Stand-in for the Unity engine: Input, whose keys, buttons, axes and mouse position the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        // host side
        public static void SetKey(KeyCode key, bool down) { Set(K(key.ToString()), down); }
        public static void SetButton(string name, bool down) { Set("button:" + name, down); }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(K(key.ToString())); }
        public static bool GetKey(string name) { return s_Held.Contains(K(name)); }
        public static bool GetButton(string name) { return s_Held.Contains("button:" + name); }
        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws for an axis not set up in the
        /// input manager.
        /// </summary>
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out var v) ? v : 0f; }

        static string K(string name) { return name.Replace(" ", "").ToLowerInvariant(); }
        static void Set(string k, bool down) { if (down) s_Held.Add(k); else s_Held.Remove(k); }

        internal static void Reset() { s_Held.Clear(); s_Axes.Clear(); mousePosition = Vector3.zero; }
    }
}
