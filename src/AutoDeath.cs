/*
 * Destroys its own GameObject on the first Update after the real-time deadline in expireTime; a
 * null expireTime keeps it alive.
 */
using UnityEngine;

public class AutoDeath : MonoBehaviour
{
    public float? expireTime;
    void Start ()
    {
    }

    void Update()
    {
        if (expireTime != null)
        {
            if (Time.realtimeSinceStartup > expireTime)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
