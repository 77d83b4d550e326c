/*
 * Hands out spawn positions from the registered points, rotating through them so each is used once
 * before any repeats.
 */
using System;
using System.Timers;
using System.Collections.Generic;

using UnityEngine;

public class MonsterResurgentManager : MonoBehaviour
{
    private static List<MonsterResurgent> m_lists = new List<MonsterResurgent>();
    /// <summary>
    /// Points already handed out in the current round; the list is cleared whenever it covers every
    /// point.
    /// </summary>
    private static List<MonsterResurgent> m_occupyLists = new List<MonsterResurgent>();

    public static Vector3 GetRandomResurgent()
    {
        Vector3 position = Vector3.zero;

        // With no points registered, Vector3.zero is returned.
        if (m_lists.Count > 0) {

            MonsterResurgent resurgent = m_lists[UnityEngine.Random.Range(0, m_lists.Count)];
            if (m_occupyLists.Contains(resurgent))
            {
                // A random pick that is already taken is replaced by the first free point in list
                // order; example with A, B, C: after A and B, a pick of A becomes C, which fills
                // the round and clears it.
                for (int i = 0; i < m_lists.Count; i++)
                {
                    MonsterResurgent m_item = m_lists[i];
                    if (!m_occupyLists.Contains(m_item))
                    {
                        resurgent = m_item;
                        break;
                    }
                }
            }
            m_occupyLists.Add(resurgent);

            if (m_lists.Count == m_occupyLists.Count)
            {
                m_occupyLists.Clear();
            }

            position = resurgent.m_position;
        }
        return position;
    }

    public static void AddResurgent(MonsterResurgent _r)
    {
        if (!m_lists.Contains(_r))
        {
            m_lists.Add(_r);
        }
    }

    public static void Remove(MonsterResurgent _r)
    {
        if (m_lists.Contains(_r))
        {
            m_lists.Remove(_r);
        }
        // Dropping the point from both lists keeps the counts comparable for the round reset.
        m_occupyLists.Remove(_r);
        if (m_lists.Count == m_occupyLists.Count)
        {
            m_occupyLists.Clear();
        }
    }
}
