using System.Collections.Generic;
using UnityEngine;

namespace NorriLia
{
    /// <summary>
    /// Reuses copies of prefabs: a released copy is kept inactive under its prefab and handed out
    /// again before a new one is instantiated. The bool of both calls says whether the copy is kept
    /// under the pool's object (true) or left at the scene root / where it is (false).
    /// </summary>
    public class ObjectPool : SingletonMonoBehavior<ObjectPool>
    {
        private Dictionary<int, List<GameObject>> m_free = new Dictionary<int, List<GameObject>>();
        // instance id of a copy -> instance id of its prefab
        private Dictionary<int, int> m_prefabOf = new Dictionary<int, int>();

        public GameObject GetGameObject(GameObject prefab, Vector3 position, Quaternion rotation, bool underPool = true)
        {
            if (prefab == null)
                return null;
            int key = prefab.GetInstanceID();
            GameObject go = null;
            List<GameObject> free;
            if (m_free.TryGetValue(key, out free))
            {
                // Copies destroyed meanwhile (e.g. by a scene load) are skipped.
                while (go == null && free.Count > 0)
                {
                    go = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (go == null)
            {
                go = Instantiate(prefab, position, rotation);
                m_prefabOf[go.GetInstanceID()] = key;
            }
            go.transform.parent = underPool ? _Transform : null;
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// An object that did not come from the pool is only switched off.
        /// </summary>
        public void ReleaseGameObject(GameObject go, bool underPool = true)
        {
            if (go == null)
                return;
            go.SetActive(false);
            if (underPool)
                go.transform.parent = _Transform;
            int key;
            if (!m_prefabOf.TryGetValue(go.GetInstanceID(), out key))
                return;
            List<GameObject> free;
            if (!m_free.TryGetValue(key, out free))
                m_free[key] = free = new List<GameObject>();
            if (!free.Contains(go))
                free.Add(go);
        }
    }
}
