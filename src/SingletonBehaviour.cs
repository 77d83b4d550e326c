/*
 * Singleton base where every Awake overwrites the static reference with the newest component, and
 * GetInst and GetInstance both return it; it is null until some Awake runs, and each S has its own
 * static field.
 */
using UnityEngine;

public class SingletonBehaviour<S> : MonoBehaviour
    where S : MonoBehaviour
{
    protected static S m_kSingleton = null;

    public virtual void Awake()
    {
        m_kSingleton = this as S;
    }
   public static S GetInst()
    {
        return GetInstance();
    }

    public static S GetInstance()
    {
        return m_kSingleton;
    }
    
}
