// Stand-in for the Unity engine: AnimationClip (length, frame rate, events), AnimationEvent, AnimationBlendMode.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; } // seconds; set by the host, as the imported asset would
        public float frameRate { get; set; } = 60f;

        // Kept in time order.
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); foreach (var e in value) AddEvent(e); }
        }

        // evt.time is in clip seconds.
        public void AddEvent(AnimationEvent evt)
        {
            int i = m_Events.FindIndex(e => e.time > evt.time);
            m_Events.Insert(i < 0 ? m_Events.Count : i, evt);
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName, stringParameter;
        public int intParameter;
        public float floatParameter;
        public Object objectReferenceParameter;
    }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
}
