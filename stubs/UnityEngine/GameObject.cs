// Stand-in for the Unity engine: GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy, m_Asset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            Engine.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) { return tag == t; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); } }
        // part of the scene: not destroyed and not (under) a prefab asset
        internal bool isLive { get { return !m_Destroyed && !m_Transform.root.gameObject.m_Asset; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Refresh();
        }

        internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); Engine.components.Add(c); }

        // Brings every component of the subtree in line with the active state (Awake/OnEnable/OnDisable).
        internal void Refresh()
        {
            foreach (var c in m_Components.ToArray()) c.Sync();
            if (!(activeInHierarchy && isLive)) Engine.StopCoroutines(this);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.Sync();
            return c;
        }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return Below(m_Transform, typeof(T), includeInactive).Cast<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Below(m_Transform, typeof(T), includeInactive).Cast<T>().ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is Component c) return (T)(object)c;
            return default(T);
        }

        static IEnumerable<Component> Below(Transform t, Type type, bool inactive)
        {
            if (inactive || t.gameObject.activeInHierarchy)
                foreach (var c in t.gameObject.m_Components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var ch in t.m_Children.ToArray())
                foreach (var c in Below(ch, type, inactive)) yield return c;
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            for (var t = m_Transform; t != null; t = t.m_Parent) got |= t.gameObject.Send(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            foreach (var c in Below(m_Transform, typeof(MonoBehaviour), false).ToArray()) got |= Engine.SendMessage(c, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
        }
        bool Send(string methodName, object value)
        {
            bool got = false;
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour) got |= Engine.SendMessage(c, methodName, value);
            return got;
        }
        void NoReceiver(string m) { Debug.LogError("SendMessage " + m + " has no receiver!"); }

        // ---- lookups ----
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var go in Scene())
            {
                if (go.m_Name != parts[0] || (rooted && go.m_Transform.m_Parent != null)) continue;
                if (parts.Length == 1) return go;
                var t = go.m_Transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return Scene().FirstOrDefault(g => g.tag == tag); }
        static IEnumerable<GameObject> Scene() { return Engine.objects.ToArray().Where(g => g.isLive && g.activeInHierarchy); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a collider is added here, and Plane and Quad get a BoxCollider, whereas Unity
            // also adds a MeshFilter and MeshRenderer and gives Plane and Quad a MeshCollider.
            switch (type.ToString())
            {
                case "Sphere": go.AddComponent<SphereCollider>(); break;
                case "Capsule": case "Cylinder": go.AddComponent<CapsuleCollider>(); break;
                default: go.AddComponent<BoxCollider>(); break;
            }
            return go;
        }
    }
}
