// Stand-in for the Unity engine: Resources.Load of host-registered objects, data text files and blank placeholders; TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Made = new Dictionary<string, Object>();

        public static string DataFolder { get; set; } = "Resources";
        public static void Register(string path, Object obj) { s_Registered[path] = obj; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (s_Registered.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            string file = Path.Combine(DataFolder, path + ".txt"), name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
                return Made(path + "|text", () => new TextAsset(File.ReadAllText(file)) { name = name });
            if (type == typeof(GameObject)) return Made(path + "|go", () => Engine.Prefab(name));
            // Unity returns null for a path with no asset. Here, any concrete type with a
            // parameterless constructor gets a new instance named after the path's last part,
            // reused for later loads of that path and type.
            if (type != typeof(Object) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                return Made(path + "|" + type.FullName, () => { var x = (Object)Activator.CreateInstance(type); x.name = name; return x; });
            return null;
        }

        static Object Made(string key, Func<Object> make)
        {
            if (!s_Made.TryGetValue(key, out var o) || !o) s_Made[key] = o = make();
            return o;
        }

        internal static void Reset() { s_Registered.Clear(); s_Made.Clear(); }
    }
}
