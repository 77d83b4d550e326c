/*
 * Generic singleton base for MonoBehaviours. Instance returns a cached T, finding one in the scene
 * or creating a GameObject named after T on first use. Awake destroys any copy that isn't the one
 * Instance resolves, along with its whole GameObject. _GameObject and _Transform cache this
 * component's gameObject and transform on first access.
 */
using UnityEngine;

namespace NorriLia
{
    public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed object as null, so a destroyed instance
                // is looked up or recreated here.
                if (m_instance == null)
                {
                    m_instance = GameObject.FindObjectOfType<T>();
                    if (m_instance == null)
                    {
                        // create new instance
                        m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return m_instance;
            }
        }

        private GameObject m_myGameObject;
        protected GameObject _GameObject
        {
            get
            {
                if (m_myGameObject == null)
                {
                    m_myGameObject = this.gameObject;
                }
                return m_myGameObject;
            }
        }

        private Transform m_myTransform;
        protected Transform _Transform
        {
            get
            {
                if (m_myTransform == null)
                {
                    m_myTransform = this.transform;
                }
                return m_myTransform;
            }
        }

        protected virtual void Awake()
        {
            // A duplicate resolves to the existing instance and is removed; destroying killTarget
            // also removes any other components on that GameObject.
            if (this != Instance)
            {
                var killTarget = this.gameObject;

                    GameObject.Destroy(this);
                    GameObject.Destroy(killTarget);
            }
        }
    }
}
