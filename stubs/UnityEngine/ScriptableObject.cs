// Stand-in for the Unity engine: ScriptableObject (a plain data object built in code).
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
