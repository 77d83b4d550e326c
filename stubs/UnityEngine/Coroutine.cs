// Stand-in for the Unity engine: yield instructions and the coroutine runner state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Scene loads finish at once here.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        internal int m_NotBefore;   // frame number
        internal double m_Until;    // game time
        internal Coroutine m_WaitFor;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready()
        {
            return !m_Done && Time.frameCount >= m_NotBefore && Time.s_Time + Engine.Eps >= m_Until
                && (m_WaitFor == null || m_WaitFor.m_Done);
        }

        // Runs the routine (and nested routines) up to its next wait.
        internal void Step()
        {
            m_WaitFor = null; m_Until = 0;
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { m_Done = true; return; }
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Done = true; return; }
                if (!moved) { m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_NotBefore = Time.frameCount + 1;
                if (y is WaitForSeconds w) m_Until = Time.s_Time + w.m_Seconds;
                else if (y is Coroutine c) { m_WaitFor = c; m_NotBefore--; }
                return;
            }
        }
    }
}
