// Stand-in for the Unity engine: Animator, its state/transition infos, and the controllers a host builds in code.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Each layer holds one state and switches to another at once, using the trigger, bool and
    /// returnTo rules of the states the host added, unlike Unity, which can blend transitions over
    /// time; clip events reach the object through SendMessage as Update passes their times.
    /// </summary>
    public class Animator : Behaviour
    {
        class LayerRun { public RuntimeAnimatorController.State state; public float time, evTime; } // normalized time; clip seconds already passed for events

        RuntimeAnimatorController m_Controller;
        LayerRun[] m_Run; // null until first played; dropped on disable or on a controller with other layers
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        HashSet<int> m_Triggers = new HashSet<int>();
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                // An override of the same base controller keeps the running states; any other controller restarts them.
                if (value == null || m_Controller == null || value.Layers != m_Controller.Layers) m_Run = null;
                m_Controller = value;
            }
        }

        public bool isInitialized { get { return m_Controller != null && enabled && gameObject.activeInHierarchy; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name) { m_Triggers.Add(StringToHash(name)); }
        public void ResetTrigger(string name) { m_Triggers.Remove(StringToHash(name)); }
        /// <summary>
        /// Any name is stored here, while Unity warns when its controller has no parameter of that
        /// name and type.
        /// </summary>
        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(StringToHash(name), out v) && v; }
        public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
        public float GetFloat(string name) { float v; m_Floats.TryGetValue(StringToHash(name), out v); return v; }

        // Transitions are instantaneous, so a layer is never in transition.
        public bool IsInTransition(int layerIndex) { return false; }
        /// <summary>
        /// This stub always returns the default value because no layer is ever in transition, while
        /// Unity fills it in while a transition runs.
        /// </summary>
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var run = Run();
            if (run == null || layerIndex < 0 || layerIndex >= run.Length || run[layerIndex].state == null) return default(AnimatorStateInfo);
            var r = run[layerIndex];
            return new AnimatorStateInfo(r.state.fullPathHash, r.state.shortNameHash, r.time, Clip(r.state).length, r.state.loop);
        }

        // Without a normalizedTime an already playing state goes on; with one it restarts there.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var run = Run();
            if (run == null) return;
            int h = StringToHash(stateName);
            var layers = m_Controller.Layers;
            for (int i = 0; i < run.Length; i++)
            {
                if (layer >= 0 && i != layer) continue;
                var s = layers[i].states.Find(x => x.shortNameHash == h || x.fullPathHash == h);
                if (s == null) continue;
                if (float.IsNegativeInfinity(normalizedTime)) { if (run[i].state != s) Enter(run[i], s, 0f); }
                else Enter(run[i], s, normalizedTime);
                return;
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
        }

        LayerRun[] Run()
        {
            if (!isInitialized) return null;
            if (m_Run == null)
            {
                var layers = m_Controller.Layers;
                m_Run = new LayerRun[layers.Count];
                for (int i = 0; i < m_Run.Length; i++)
                {
                    m_Run[i] = new LayerRun();
                    if (layers[i].states.Count > 0) Enter(m_Run[i], layers[i].states[0], 0f);
                }
            }
            return m_Run;
        }

        AnimationClip Clip(RuntimeAnimatorController.State s) { return m_Controller.Resolve(s.clip); }

        void Enter(LayerRun r, RuntimeAnimatorController.State s, float t)
        {
            r.state = s;
            r.time = t;
            r.evTime = t * Clip(s).length - 1e-6f;
        }

        void OnDisable() { m_Run = null; m_Floats.Clear(); m_Bools.Clear(); m_Triggers.Clear(); }

        void Update()
        {
            var run = Run();
            if (run == null) return;
            var layers = m_Controller.Layers;
            for (int i = 0; i < run.Length && m_Run == run; i++)
            {
                var r = run[i];
                if (r.state == null) continue;
                Transit(r, layers[i]);
                var st = r.state;
                var clip = Clip(st);
                float len = Mathf.Max(clip.length, 1e-4f), mul = 1f;
                if (st.speedParam != null && !m_Floats.TryGetValue(StringToHash(st.speedParam), out mul)) mul = 1f;
                r.time += Time.deltaTime * speed * mul / len;
                float from = r.evTime, to = r.time * len;
                r.evTime = to;
                Fire(clip, from, to, st.loop);
                if (m_Run == run && r.state == st && !st.loop && r.time >= 1f && st.returnTo != null) Enter(r, Back(layers[i], st), 0f);
            }
        }

        // A trigger enters its state from any state. A bool enters its state only from a resting state
        // (one no trigger or bool entered), and leaving it when false goes back to returnTo.
        void Transit(LayerRun r, RuntimeAnimatorController.Layer layer)
        {
            var cur = r.state;
            if (cur.exitTrigger != null && m_Triggers.Remove(StringToHash(cur.exitTrigger))) { Enter(r, Back(layer, cur), 0f); return; }
            if (cur.boolParam != null && !GetBool(cur.boolParam)) { Enter(r, Back(layer, cur), 0f); return; }
            foreach (var s in layer.states)
            {
                if (s.trigger != null && m_Triggers.Remove(StringToHash(s.trigger))) { Enter(r, s, 0f); return; }
                if (s.boolParam != null && s != cur && cur.trigger == null && cur.boolParam == null && GetBool(s.boolParam)) { Enter(r, s, 0f); return; }
            }
        }

        static RuntimeAnimatorController.State Back(RuntimeAnimatorController.Layer layer, RuntimeAnimatorController.State s)
        {
            return layer.states.Find(x => x.name == s.returnTo) ?? layer.states[0];
        }

        // Sends each clip event whose time lies in (from, to] clip seconds; looping clips repeat them every cycle.
        void Fire(AnimationClip clip, float from, float to, bool loop)
        {
            var evs = clip.events;
            if (evs.Length == 0 || to <= from) return;
            float len = clip.length;
            int c0 = 0, c1 = 0;
            if (loop && len > 0f) { c0 = Math.Max(0, (int)Math.Floor(from / len)); c1 = (int)Math.Floor(to / len); }
            for (int c = c0; c <= c1; c++)
                foreach (var e in evs)
                {
                    float t = e.time + c * len;
                    if (t <= from || t > to) continue;
                    object v = e.objectReferenceParameter ? e.objectReferenceParameter
                        : !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
                        : e.intParameter != 0 ? e.intParameter
                        : e.floatParameter != 0f ? (object)e.floatParameter : null;
                    gameObject.SendMessage(e.functionName, v, SendMessageOptions.DontRequireReceiver);
                    if (!this || m_Run == null) return;
                }
        }
    }

    public struct AnimatorStateInfo
    {
        int m_FullPath, m_Short;
        float m_Time, m_Length;
        bool m_Loop;

        internal AnimatorStateInfo(int fullPath, int shortName, float time, float length, bool loop)
        { m_FullPath = fullPath; m_Short = shortName; m_Time = time; m_Length = length; m_Loop = loop; }

        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_Short; }
        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Short; } }
        public float normalizedTime { get { return m_Time; } }
        public float length { get { return m_Length; } }
        public bool loop { get { return m_Loop; } }
    }

    public struct AnimatorTransitionInfo
    {
        int m_FullPath;
        public int fullPathHash { get { return m_FullPath; } }
    }

    // Host API: layer 0 is "Base Layer"; AddLayer adds more. The first state added to a layer is its default.
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name, trigger, boolParam, returnTo, exitTrigger, speedParam;
            public bool loop;
            public AnimationClip clip;
            public int fullPathHash, shortNameHash;
        }
        internal class Layer { public string name; public List<State> states = new List<State>(); }

        List<Layer> m_Layers = new List<Layer> { new Layer { name = "Base Layer" } };
        internal virtual List<Layer> Layers { get { return m_Layers; } }
        internal virtual AnimationClip Resolve(AnimationClip clip) { return clip; }

        public AnimationClip[] animationClips
        {
            get
            {
                var l = new List<AnimationClip>();
                foreach (var layer in Layers) foreach (var s in layer.states) { var c = Resolve(s.clip); if (!l.Contains(c)) l.Add(c); }
                return l.ToArray();
            }
        }

        public int AddLayer(string name) { Layers.Add(new Layer { name = name }); return Layers.Count - 1; }

        // Adds a state playing a clip (named clip, else the state's name) of length seconds, and returns that clip
        // for AddEvent. trigger / boolParam enter it; exitTrigger or the bool turning false leave it; a state that
        // does not loop goes to returnTo when it ends. speedParam names a float that multiplies its speed (1 until set).
        public AnimationClip AddState(int layer, string name, float length, string trigger = null, string boolParam = null,
            string returnTo = null, bool loop = false, string clip = null, string exitTrigger = null, string speedParam = null)
        {
            var l = Layers[layer];
            var s = new State
            {
                name = name, trigger = trigger, boolParam = boolParam, returnTo = returnTo, loop = loop,
                exitTrigger = exitTrigger, speedParam = speedParam,
                clip = new AnimationClip { name = clip ?? name, length = length },
                fullPathHash = Animator.StringToHash(l.name + "." + name), shortNameHash = Animator.StringToHash(name),
            };
            l.states.Add(s);
            return s.clip;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        static readonly List<Layer> s_None = new List<Layer>();
        Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override List<Layer> Layers { get { return runtimeAnimatorController != null ? runtimeAnimatorController.Layers : s_None; } }

        internal override AnimationClip Resolve(AnimationClip clip)
        {
            var c = runtimeAnimatorController != null ? runtimeAnimatorController.Resolve(clip) : clip;
            AnimationClip o;
            return clip != null && m_Clips.TryGetValue(clip.name, out o) && o != null ? o : c;
        }

        // Keyed by the name of the controller's original clip; null removes the override.
        public AnimationClip this[string name]
        {
            get
            {
                foreach (var layer in Layers) foreach (var s in layer.states) if (s.clip.name == name) return Resolve(s.clip);
                AnimationClip o;
                return m_Clips.TryGetValue(name, out o) ? o : null;
            }
            set { m_Clips[name] = value; }
        }
    }
}
