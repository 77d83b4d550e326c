// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Engine.StartCoroutine(this, Engine.CallByName(this, methodName, value) as IEnumerator);
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate)); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }
}
