/*
 * An object pool base. The static stack is separate for each closed type T. GC resets an object
 * and pushes it once, guarded by isgc. New pops an object or constructs one, then calls Init and
 * clears isgc.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RecycleObj<T> where T : RecycleObj<T>, new()
{
    public bool isgc;

    private static Stack<T> pool = new Stack<T>();

    public virtual void Rest() { }
    public virtual void Init() { }
    public virtual void GC()
    {
        if (!isgc)
        {
            Rest();
            pool.Push(this as T);
            isgc = true;
        }
    }

    public static T New()
    {
        T t = null;
        if (pool.Count > 0)
        {
            t = pool.Pop();
        }
        if (t == null)
            t = new T();
        t.Init();
        t.isgc = false;
        return t;
    }
}
