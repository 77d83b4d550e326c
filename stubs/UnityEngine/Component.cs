// Stand-in for the Unity engine: Component (owner object, lookups, messages, life-cycle state).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_On; // m_On: OnEnable has run and OnDisable not since

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, value, options); }

        // whether the component counts as enabled (Behaviour overrides with its flag)
        internal virtual bool IsOn { get { return true; } }

        // Runs Awake the first time the object is live and active, then OnEnable/OnDisable on changes.
        internal void Sync()
        {
            if (m_Destroyed) return;
            var go = m_GameObject;
            bool act = go.activeInHierarchy && go.isLive;
            if (act && !m_Awoken)
            {
                m_Awoken = true;
                Engine.Call(this, "Awake");
                if (m_Destroyed) return;
                act = go.activeInHierarchy && go.isLive;
            }
            bool want = act && IsOn;
            if (want == m_On) return;
            m_On = want;
            Engine.Call(this, want ? "OnEnable" : "OnDisable");
        }
    }
}
