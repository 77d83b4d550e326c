/*
 * Keeps static lists of respawn points and of those handed out in the current round, so spawns
 * spread across points before any repeats. GetRandomResurgent tries a random point; if that one is
 * used, it takes the first unused point in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
// 管理游戏中的复活点

public class ResurgentManager
{
    private static List<Resurgent> m_lists = new List<Resurgent>();
    private static List<Resurgent> m_occupyLists = new List<Resurgent>();

    public static Resurgent GetRandomResurgent()
    {
        Resurgent getResurgent = null;
        if (m_lists.Count > 0)
        {
            Resurgent resurgent = m_lists[UnityEngine.Random.Range(0, m_lists.Count)];
            if (m_occupyLists.Contains(resurgent))
            {
                for (int i = 0; i < m_lists.Count; i++)
                {
                    Resurgent nonOccupy = m_lists[i];
                    if (!m_occupyLists.Contains(nonOccupy))
                    {
                        resurgent = nonOccupy;
                        break;
                    }
                }
            }
             m_occupyLists.Add(resurgent);
            // A full occupied list starts a new round: with three points, the third call fills it
            // and clears it, so the fourth call may pick any point.
            if(m_lists.Count == m_occupyLists.Count) {
                m_occupyLists.Clear();
            }
            getResurgent = resurgent;
        }
        return getResurgent;
    }

    public static void AddResurgent(Resurgent _r)
    {
        if (!m_lists.Contains(_r))
            m_lists.Add(_r);
    }

    public static void Remove(Resurgent _r)
    {
        if (m_lists.Contains(_r))
            m_lists.Remove(_r);
        m_occupyLists.Remove(_r);
        if (m_lists.Count == m_occupyLists.Count)
            m_occupyLists.Clear();
    }
}
