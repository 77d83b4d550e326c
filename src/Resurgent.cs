/*
 * Registers each respawn point with ResurgentManager when it wakes and unregisters it when
 * destroyed, caching its starting position; in the editor it is drawn as a blue sphere or as an
 * icon, depending on Icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 管理游戏中复活物的位置

public class Resurgent : MonoBehaviour
{
    public Vector3 m_position;
    public GameObject m_object;
    public Boolean Icon = true;

    void Awake()
    {
        m_object = gameObject;
        m_position = m_object.transform.position;
        ResurgentManager.AddResurgent(this);
    }

    void OnDestroy()
    {
        ResurgentManager.Remove(this);
    }

    void OnDrawGizmos()
    {
        if (!Icon)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.position, 0.5f);
        }
        else
        {
            Gizmos.DrawIcon(transform.position, "fatman");
        }
    }
}
