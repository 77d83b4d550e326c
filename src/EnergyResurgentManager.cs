/*
 * Hands out registered spawn positions so that each one is used once per round. Picked points go
 * into an occupied list, and when every point is occupied that list is cleared and a new round
 * begins. Both lists are static and shared by all callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyResurgentManager : MonoBehaviour {

    static List<EnergyResurgent> m_lists = new List<EnergyResurgent>();
    static List<EnergyResurgent> m_occupyLists = new List<EnergyResurgent>();

 

    public static Vector3 GetRandomResurgent()
    {
        Vector3 ret = Vector3.zero;
        // With no registered points, the result is Vector3.zero.
        if (m_lists.Count > 0)
        {
            EnergyResurgent point = m_lists[Random.Range(0, m_lists.Count)];

            // If the random pick is already taken, the first free point in list order is used
            // instead; for points A, B and C with A taken, drawing A gives B.
            if(m_occupyLists.Contains(point))
            {
                for(int i = 0;i<m_lists.Count;i++)
                {
                    var temp = m_lists[i];
                    if(!m_occupyLists.Contains(temp))
                    {
                        point = temp;
                        break;
                    }
                }
            }
            m_occupyLists.Add(point);
            // Remove drops a removed point from the occupied list too, so the counts still match
            // at the end of a round.
            if (m_lists.Count == m_occupyLists.Count)
            {
                m_occupyLists.Clear();
            }
            ret = point.m_position;
        }
        return ret;


    }

    public static void AddResurgent(EnergyResurgent _r)
    {
        // Duplicate registrations are ignored.
        if(!m_lists.Contains(_r))
        {
            m_lists.Add(_r);
        }
    
    }

    public static void Remove(EnergyResurgent _r)
    {
        if(m_lists.Contains(_r))
        {
            m_lists.Remove(_r);
        }
        m_occupyLists.Remove(_r);
        if(m_lists.Count == m_occupyLists.Count)
        {
            m_occupyLists.Clear();
        }
    }
}
