// Stand-in for the Unity engine: LayerMask and the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Index = layer number; the built-in layers plus the names the game uses.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "EFF" };

        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };

        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(s_Names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        public static int GetMask(params string[] names)
        {
            int m = 0;
            foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
