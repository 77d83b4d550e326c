// Stand-in for the Unity engine: the frame loop the host drives (messages, coroutines, invokes, destroys, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const double Eps = 1e-5;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> s_Doomed = new List<KeyValuePair<Object, double>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static string loadedScene = "";
        static string s_PendingScene;
        static bool s_PendingAdditive, s_InFrame;
        static double s_FixedAcc;

        internal class Invocation
        {
            public MonoBehaviour owner; public string method; public double due; public float repeat;
            public Invocation(MonoBehaviour o, string m, float delay, float rep) { owner = o; method = m; due = Time.s_Time + delay; repeat = rep; }
        }

        // ---- host API ----
        public static GameObject Prefab(string name) { return new GameObject(name) { m_Asset = true }; }
        public static void RegisterScene(string name, Action build) { scenes.RemoveAll(s => s.Key == name); scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

        public static void Frame()
        {
            s_InFrame = true;
            Time.Advance();
            StartPending();
            // Nothing caps the fixed steps per frame here, so a long deltaTime runs every step it
            // covers, unlike Unity, which limits them through Time.maximumDeltaTime.
            for (s_FixedAcc += Time.deltaTime; s_FixedAcc + Eps >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; s_FixedAcc -= Time.fixedDeltaTime)
            {
                // Physics steps here before the FixedUpdate messages, whereas Unity runs
                // FixedUpdate first and its internal physics update after it.
                Physics.FixedStep();
                Broadcast("FixedUpdate");
            }
            StartPending();
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            Broadcast("LateUpdate");
            // OnGUI runs once per frame here, whereas Unity calls it once per GUI event, usually
            // several times a frame for layout and repaint.
            Broadcast("OnGUI");
            for (int guard = 0; guard < 100 && s_Doomed.Count > 0; guard++)
            {
                var due = s_Doomed.Where(d => d.Value <= Time.s_Time + Eps).ToList();
                if (due.Count == 0) break;
                s_Doomed.RemoveAll(due.Contains);
                foreach (var d in due) if (d.Key) DestroyNow(d.Key);
            }
            s_InFrame = false;
            if (s_PendingScene != null) { var s = s_PendingScene; s_PendingScene = null; DoLoad(s, s_PendingAdditive); }
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go);
            foreach (var c in components) c.m_Destroyed = true;
            foreach (var go in objects) go.m_Destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); s_Doomed.Clear(); scenes.Clear();
            loadedScene = ""; s_PendingScene = null; s_FixedAcc = 0;
            Time.Reset(); Input.Reset(); Resources.Reset();
        }

        // ---- scenes ----
        internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : "#" + index; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        internal static void LoadScene(string name, bool additive)
        {
            if (SceneIndex(name) < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            if (s_InFrame) { s_PendingScene = name; s_PendingAdditive = additive; }
            else DoLoad(name, additive);
        }

        static void DoLoad(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                    if (go.transform.m_Parent == null && !go.m_Asset && !go.m_DontDestroy) DestroyNow(go);
                loadedScene = name;
            }
            scenes[SceneIndex(name)].Value();
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay) { s_Doomed.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is Component comp) { Kill(comp); return; }
            if (!(obj is GameObject go)) { obj.m_Destroyed = true; return; }
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (var g in tree) foreach (var c in g.m_Components.ToArray()) if (c.m_On) { c.m_On = false; Call(c, "OnDisable"); }
            foreach (var g in tree) foreach (var c in g.m_Components.ToArray()) Kill(c);
            foreach (var g in tree) { g.m_Destroyed = true; objects.Remove(g); }
            go.transform.Reparent(null);
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var ch in g.transform.m_Children.ToArray()) Collect(ch.gameObject, into);
        }

        static void Kill(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_On) { c.m_On = false; Call(c, "OnDisable"); }
            if (c.m_Awoken) Call(c, "OnDestroy");
            c.m_Destroyed = true;
            if (!(c is Transform)) c.m_GameObject.m_Components.Remove(c);
            components.Remove(c);
            if (c is MonoBehaviour mb) { StopCoroutines(x => x.m_Owner == mb); invokes.RemoveAll(i => i.owner == mb); }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Named = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static MethodInfo Message(Type type, string name)
        {
            if (!s_Messages.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                s_Messages[(type, name)] = m;
            }
            return m;
        }

        // Calls a life-cycle message (no arguments) if the component's type declares it.
        internal static void Call(Component c, string name)
        {
            var m = Message(c.GetType(), name);
            if (m != null) Invoke(c, m, null);
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // What is enabled during the pass waits for the next frame, as Unity adds it to its lists late.
        static void Broadcast(string name)
        {
            foreach (var c in components.Where(c => c.m_On && c.m_Started).ToArray())
                if (c.m_On && !c.m_Destroyed)
                {
                    var m = Message(c.GetType(), name);
                    if (m != null) Invoke(c, m, null);
                }
        }

        // Also starts, in the same pass, what a Start creates, as Unity starts it before its first step.
        static void StartPending()
        {
            for (bool started = true; started;)
            {
                started = false;
                foreach (var c in components.ToArray())
                    if (c.m_On && !c.m_Started && !c.m_Destroyed)
                    {
                        c.m_Started = started = true;
                        var m = Message(c.GetType(), "Start");
                        if (m != null && Invoke(c, m, null) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                    }
            }
        }

        // Finds the best method named name for a call with value (or none), as SendMessage does.
        static MethodInfo Named(Type type, string name, object value)
        {
            if (!s_Named.TryGetValue((type, name), out var ms))
            {
                var l = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    l.AddRange(t.GetMethods(Declared).Where(x => x.Name == name && x.GetParameters().Length <= 1));
                s_Named[(type, name)] = ms = l.ToArray();
            }
            MethodInfo best = null; int score = 0;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                int s = ps.Length == 0 ? 2 : value == null ? 1 : ps[0].ParameterType.IsInstanceOfType(value) ? 3 : 0;
                if (s > score) { best = m; score = s; }
            }
            return best;
        }

        static object Call(Component c, MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            object arg = ps.Length == 0 ? null : value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
            return Invoke(c, m, ps.Length == 0 ? null : new[] { arg });
        }

        internal static bool SendMessage(Component c, string name, object value)
        {
            var m = Named(c.GetType(), name, value);
            if (m == null) return false;
            Call(c, m, value);
            return true;
        }

        internal static object CallByName(MonoBehaviour mb, string name, object value)
        {
            var m = Named(mb.GetType(), name, value);
            if (m != null) return Call(mb, m, value);
            Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
            return null;
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.isLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which) { foreach (var c in coroutines) if (which(c)) c.m_Done = true; }
        internal static void StopCoroutines(GameObject go) { if (coroutines.Count > 0) StopCoroutines(c => c.m_Owner.m_GameObject == go); }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray()) if (c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.m_Done);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.s_Time + Eps) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                CallByName(i.owner, i.method, null);
            }
        }
    }
}
