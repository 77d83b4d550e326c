using System.Collections;
using UnityEngine;

namespace Lit.Unity
{
    /// <summary>
    /// MonoBehaviour with timed callbacks run as coroutines, so they stop with the object.
    /// </summary>
    public class LitBehaviour : MonoBehaviour
    {
        protected Coroutine WaitFor(float seconds, _D_Void callback)
        {
            return StartCoroutine(WaitForRoutine(seconds, callback));
        }

        /// <summary>
        /// Calls back every seconds for as long as the behaviour runs; callNow makes the first call
        /// at once instead of after the first interval.
        /// </summary>
        protected void RepeatEvery(float seconds, _D_Void callback, bool callNow)
        {
            StartCoroutine(RepeatRoutine(seconds, callback, callNow));
        }

        private IEnumerator WaitForRoutine(float seconds, _D_Void callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }

        private IEnumerator RepeatRoutine(float seconds, _D_Void callback, bool callNow)
        {
            if (callNow)
                callback();
            while (true)
            {
                yield return new WaitForSeconds(seconds);
                callback();
            }
        }
    }
}
