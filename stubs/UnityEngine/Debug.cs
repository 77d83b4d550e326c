// Stand-in for the Unity engine: Debug logging to standard output, one line each.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception e)
        {
            var m = new StackTrace(e, false).FrameCount > 0 ? new StackTrace(e, false).GetFrame(0).GetMethod() : null;
            if (Environment.GetEnvironmentVariable("TRACE") != null) Log(e.ToString());
            // Unlike Unity, which logs the whole stack trace, this prints only the type, message
            // and throwing method unless TRACE is set.
            Log(e.GetType().Name + ": " + e.Message + (m == null ? "" : " at " + m.DeclaringType?.FullName + "." + m.Name + "()"));
        }
    }
}
