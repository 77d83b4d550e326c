/*
 * Registers this object as a spawn point with MonsterResurgentManager on Awake, unregisters it on
 * destroy, and draws a red editor sphere at it.
 */
using System.Timers;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 复活点
/// </summary>
public class MonsterResurgent : MonoBehaviour
{
    public Vector3 m_position;
    public GameObject m_object;

    void Awake()
    {
        m_object = base.gameObject;
        // The position is captured once; later movement of the object does not update m_position.
        m_position = m_object.transform.position;

        MonsterResurgentManager.AddResurgent(this);
    }

    void OnDestroy()
    {
        MonsterResurgentManager.Remove(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
