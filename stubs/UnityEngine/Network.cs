// Stand-in for the Unity engine: legacy networking never connected, as Unity answers then (neither server nor client; RPCs run locally at once).
using System;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }

    public struct NetworkViewID { }

    public static class Network
    {
        public static bool isServer { get { return false; } }
        public static bool isClient { get { return false; } }
        public static void RemoveRPCs(NetworkViewID viewID) { } // nothing is buffered for absent peers
    }

    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get { return default(NetworkViewID); } }
        public bool isMine { get { return true; } }

        // Calls the [RPC] methods of that name on this object's scripts; Others* reach nobody, the rest reach us.
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered) return;
            bool found = false;
            foreach (var mb in GetComponents<MonoBehaviour>())
                foreach (var m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.GetParameters().Length != args.Length || !Attribute.IsDefined(m, typeof(RPC), true)) continue;
                    found = true;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
        }
    }
}
