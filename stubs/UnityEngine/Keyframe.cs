// Stand-in for the Unity engine: Keyframe (a time/value key of an AnimationCurve).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
}
