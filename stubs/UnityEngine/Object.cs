// Stand-in for the Unity engine: UnityEngine.Object (ids, null semantics, Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // When target is a child, its whole root is marked here. Unity only accepts root
            // objects or components on them, and logs a warning for any other object.
            if (go) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation, null); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, null, null, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, null, null, parent); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Find(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Find(type).ToList();
            var arr = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
            return arr;
        }

        static IEnumerable<Object> Find(Type type)
        {
            if (type == typeof(GameObject))
                return Engine.objects.Where(g => g.isLive && g.activeInHierarchy).ToArray();
            return Engine.components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed && c.gameObject.isLive && c.gameObject.activeInHierarchy).ToArray();
        }

        // ---- cloning (Instantiate) ----
        static readonly object Skip = new object();

        static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), typeof(Object), map);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var p in pairs)
            {
                if (p.Key is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
                CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map);
                if (p.Value is Behaviour b) b.m_Enabled = ((Behaviour)p.Key).m_Enabled;
                if (p.Value is ISerializationCallbackReceiver r2) r2.OnAfterDeserialize();
            }
            root.m_Name = src.m_Name + "(Clone)";
            if (parent != null) root.transform.Reparent(parent);
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            root.Refresh();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)New(c.GetType());
                go.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in st.m_Children.ToArray())
                CloneTree(child.gameObject, map, pairs).transform.Reparent(dt);
            return go;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Copies the fields Unity would serialize, declared from type t up to (not including) stop.
        static void CopyFields(object from, object to, Type t, Type stop, Dictionary<object, object> map)
        {
            for (; t != null && t != stop && t != typeof(object) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !IsSystem(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every instance field that is not readonly and lacks [NonSerialized] is
                    // copied, private ones included. Unity copies only public fields and fields
                    // marked [SerializeField]. So in Unity the other private fields of a clone
                    // keep what its constructor and initializers give them, while here they take
                    // the original's values.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object v = CopyValue(f.GetValue(from), map);
                    if (v != Skip) f.SetValue(to, v);
                }
        }

        static bool IsSystem(Type t) { return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")); }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < b.Length; i++) { var e = CopyValue(a.GetValue(i), map); b.SetValue(e == Skip ? a.GetValue(i) : e, i); }
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CopyValue(e, map); l.Add(c == Skip ? e : c); }
                return l;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t) && !typeof(Delegate).IsAssignableFrom(t))
            {
                if (v is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
                object copy = New(t);
                map[v] = copy;
                CopyFields(v, copy, t, typeof(object), map);
                if (copy is ISerializationCallbackReceiver r2) r2.OnAfterDeserialize();
                return copy;
            }
            return Skip;
        }
    }
}
