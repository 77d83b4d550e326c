// Stand-in for the Unity engine: cameras, renderers, meshes, materials, textures and lights as data holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    // Screen mapping without perspective: a world point's offset from the camera along its right/up axes,
    // at pixelRect.height / (2 * orthographicSize) pixels a unit, from the centre of pixelRect.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                // Unity gives null when no enabled camera is tagged MainCamera; this stub falls
                // back to the first enabled camera instead.
                Camera first = null;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float PixelsPerUnit { get { return pixelRect.height / (2f * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            Rect p = pixelRect;
            float k = PixelsPerUnit;
            return new Vector3(p.x + p.width / 2f + Vector3.Dot(d, transform.right) * k,
                p.y + p.height / 2f + Vector3.Dot(d, transform.up) * k, Vector3.Dot(d, transform.forward));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float k = PixelsPerUnit;
            Vector3 o = transform.position + transform.right * ((position.x - p.x - p.width / 2f) / k)
                + transform.up * ((position.y - p.y - p.height / 2f) / k);
            return new Ray(o, transform.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];
        bool m_Own; // materials were copied for this renderer (material/materials), as Unity does on first use

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        public Material[] materials
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material() };
                if (!m_Own)
                {
                    for (int i = 0; i < m_Materials.Length; i++) if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
                    m_Own = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Own = true; }
        }
        public Material material { get { return materials[0]; } set { sharedMaterial = value; m_Own = true; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        List<int[]> m_Triangles = new List<int[]> { new int[0] };

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }

        public int subMeshCount
        {
            get { return m_Triangles.Count; }
            set { while (m_Triangles.Count < value) m_Triangles.Add(new int[0]); if (value < m_Triangles.Count) m_Triangles.RemoveRange(value, m_Triangles.Count - value); }
        }
        public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }
        /// <summary>
        /// Stores the indices with no checks, whereas Unity rejects a list whose length is not a
        /// multiple of three or whose indices reach past the vertex array.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { m_Triangles[submesh] = (int[])triangles.Clone(); }
    }

    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>(), m_Scales = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
        }

        public void SetColor(string name, Color color) { m_Colors[name] = color; }
        public Color GetColor(string name) { Color c; m_Colors.TryGetValue(name, out c); return c; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { Vector2 v; m_Offsets.TryGetValue(name, out v); return v; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public Vector2 GetTextureScale(string name) { Vector2 v; return m_Scales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f;
        public Color color = Color.white;
    }
}
