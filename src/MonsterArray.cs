/*
 * Keeps a process-wide static list of MonsterCast components, which each MonsterCast adds in Awake
 * and removes in OnDestroy, and answers count and field-of-view queries over it.
 * GetRangeAngleCharacters filters the list by distance and then by angle from the viewer's forward
 * direction, returning a new list each call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 怪物阵营
/// </summary>
public class MonsterArray : MonoBehaviour
{
    /// <summary>
    /// The list is static, so it survives scene loads; the Contains checks keep each entry at most
    /// once.
    /// </summary>
    private static List<MonsterCast> m_lists = new List<MonsterCast>();

    /// <summary>
    /// 增加MonsterCast
    /// </summary>
    /// <param name="_c">MonsterCast.</param>
    public static void AddMonsterCast(MonsterCast _c)
    {
        if (!m_lists.Contains(_c))
        {
            m_lists.Add(_c);
        }
    }

    /// <summary>
    /// 移除MonsterCast
    /// </summary>
    /// <param name="_c">MonsterCast.</param>
    public static void RemoveMonsterCast(MonsterCast _c)
    {
        if (m_lists.Contains(_c))
        {
            m_lists.Remove(_c);
        }
    }

    public static int Count()
    {
        return m_lists.Count;
    }

    /// <summary>
    /// Gets the range angle characters.
    /// </summary>
    /// <returns>The range angle characters.</returns>
    /// <param name="_player">Player.</param>
    /// <param name="_dis">玩家能看到的距离</param>
    /// <param name="_angle">玩家的视野角度</param>
    public static List<MonsterCast> GetRangeAngleCharacters(GameObject _player, float _dis, float _angle)
    {
        List<MonsterCast> lst = new List<MonsterCast>();
        for (int i = 0; i < m_lists.Count; i++)
        {
            MonsterCast m_item = m_lists[i];
            // Skips the viewer itself when it is also registered.
            if (_player.GetInstanceID() == m_item.gameObject.GetInstanceID())
            {
                continue;
            }
            float dis = Vector3.Distance(_player.transform.position, m_item.gameObject.transform.position);
            if (dis <= _dis)
            {                
                Vector3 forward = _player.transform.rotation * Vector3.forward;
                Vector3 vto = m_item.gameObject.transform.position - _player.transform.position;
                // The clamp keeps Acos from returning NaN when rounding pushes the dot product
                // just past ±1. The result runs from 0 to 180 degrees, so _angle is a half-angle;
                // for example, 45 admits a 90-degree cone.
                float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(forward.normalized, vto.normalized), -1f, 1f)) * Mathf.Rad2Deg;
                if (angle <= _angle)
                {
                    lst.Add(m_item);
                }
            }
        }
        return lst;
    }
}
