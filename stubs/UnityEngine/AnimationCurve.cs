// Stand-in for the Unity engine: AnimationCurve, evaluated by straight lines between its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Count; i++)
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                    // Key tangents are ignored here; Unity's curve follows each key's in and out
                    // tangents between keys.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return m_Keys[m_Keys.Count - 1].value;
        }
    }
}
