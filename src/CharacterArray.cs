/*
 * Keeps static registries of the live characters (CharacterCast) and their leaderboard entries
 * (CharacterRank), and answers ranking and spatial queries over them. Casts add and remove
 * themselves through AddCharacterCast and RemoveCharacterCast. ResetScore refreshes or creates a
 * rank entry, keyed by name, with the candy total from PlaneMgr. This component's Update re-sorts
 * the ranks at most once per second, so the positions given by GetPrefixRankCast and GetRankInfo
 * reflect the last sort. The range and nearest-target queries filter by distance and facing.
 * Several of them return shared static lists that the next call clears and refills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CharacterArray : MonoBehaviour
{
    //场景内AI+Player的最大数量
    private static List<CharacterCast> m_lists = new List<CharacterCast>();
    //面对最近玩家的角度筛选阀值
    private static float m_singleDetectAngle = 75f;
    //面对最近玩家的距离筛选阀值
    private static float m_singleDetectDis = 3f;
    /// <summary>
    /// GetPlayer returns null while this is null. When it is set, its character's GameObject
    /// identifies the local player.
    /// </summary>
    public static PlayerManager playermanager = null;

    public static int count()
    {
        int c = 0;
        for(int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast cc = m_lists[i];
            // Unity's bool conversion skips entries that are null and also casts whose objects
            // have been destroyed but are still listed.
            if (cc)
            {
                if(!cc.gameObject.CompareTag("Monster"))
                    ++c;
            }
        }
        return c;
    }

    /// <summary>
    /// Sorts the shared registry in place, with higher m_killCount first, ties broken by name in
    /// descending order, and nulls last. It then takes the first count casts that are not Monsters.
    /// For example, count 2 over [monster 9, A 7, B 4, C 1] returns A and B. The sort changes the
    /// order that GetAll and the other scans see.
    /// </summary>
    public static List<CharacterCast> GetPrefixCast(int count)
    {
        m_lists.Sort(CharacterCast.CompareByScore);
        List<CharacterCast> lists = new List<CharacterCast>();
        int c = 0;
        for(int i = 0; i < m_lists.Count; ++i)
        {
            if(c<count)
            {
                if (m_lists[i] != null && !m_lists[i].gameObject.CompareTag("Monster"))
                {
                    lists.Add(m_lists[i]);
                    c++;
                }
            }
            else
            {
                break;
            }
        }
        return lists;
    }
    /// <summary>
    /// 获取玩家
    /// </summary>
    /// <returns></returns>
    public static CharacterCast GetPlayer()
    {
        if(playermanager != null)
        {
            for(int i = 0; i < m_lists.Count; ++i)
            {
                CharacterCast cast = m_lists[i];
                // Instance IDs are compared, so this finds the cast whose object is the player
                // manager's character object.
                if(cast != null && cast.m_object.GetInstanceID()== playermanager.character.gameObject.GetInstanceID())
                {
                    return cast;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 通过游戏对象查找cast
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static CharacterCast GetCast(int _id
    )
    {
        CharacterCast _cast = null;
        for (int i = 0; i < m_lists.Count; ++i )
        {
            if(m_lists[i]==null)
            {
                continue;
            }
            // Matches the cast's own GameObject instance ID. The result is null when no cast
            // matches.
            int objId = m_lists[i].gameObject.GetInstanceID();
            if (objId == _id)
            {
                _cast = m_lists[i];
                break;
            }
        }
        return _cast;
    }

    /// <summary>
    /// 通过名字查找cast
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    public static CharacterCast GetCast(string _name)
    {
        CharacterCast _cast = null;
        for (int i = 0; i < m_lists.Count; ++i)
        {
            // Names are not forced to be unique, so the first registered cast with this name is
            // returned.
            if (m_lists[i].m_name == _name)
            {
                _cast = m_lists[i];
                break;
            }
        }
        return _cast;
    }
    /// <summary>
    /// get all casts
    /// </summary>
    /// <returns></returns>
    public static List<CharacterCast> GetAll()
    {
        // This is the live registry list and not a copy, so changes made by the caller affect
        // every other query.
        return m_lists;
    }
    /// <summary>
    /// add cast newlly created
    /// </summary>
    /// <param name="_c"></param>
    public static void AddCharacterCast(CharacterCast _c)
    {
        // Duplicates are checked by reference only, so two casts with the same name can both be
        // registered.
        if (m_lists.Contains(_c) == false)
            m_lists.Add(_c);
    }
    /// <summary>
    /// remove cast destroy
    /// </summary>
    /// <param name="_c"></param>
    public static void RemoveCharacterCast(CharacterCast _c)
    {
        if (m_lists.Contains(_c))
            m_lists.Remove(_c);
    }
    /// <summary>
    /// update socre
    /// </summary>
    /// <param name="_c"></param>
    public static void ResetScore(CharacterCast _c)
    {
        bool exist = false;
        // The kill count is overwritten with PlaneMgr's candy total for this name before the rank
        // entry is refreshed. The cast needs a CharacterStatus component for LEVEL.
        _c.m_killCount = PlaneMgr.Inst.GetAllCandy(_c.m_name);
        for (int i = 0; i < m_ranks.Count; ++i)
        {
            if (m_ranks[i].m_name == _c.m_name)
            {
                m_ranks[i].target = _c;
                m_ranks[i].level = _c.GetComponent<CharacterStatus>().LEVEL;
                m_ranks[i].m_killCount = _c.m_killCount;
                exist = true;
                break;
            }
        }
        // An existing entry is refreshed whatever the tag, but new entries are created for
        // non-Monster casts alone.
        if (!exist && !_c.gameObject.CompareTag("Monster"))
        {
            CharacterRank rank = new CharacterRank();
            rank.m_name = _c.m_name;
            rank.m_killCount = _c.m_killCount;
            rank.IsAI = _c.IsAI;
            rank.target = _c;
            rank.level = _c.GetComponent<CharacterStatus>().LEVEL;
            m_ranks.Add(rank);
        }
    }


    /// <summary>
    /// Nothing in this class removes entries, so an entry stays after its cast is removed from the
    /// registry.
    /// </summary>
    private static List<CharacterRank> m_ranks = new List<CharacterRank>();
    // 不需要随时刻就更新 更新时间周期设置为 1 秒
    private float updateInterval = 1f;
    float nextUpdateTime;
    void Update()
    {
        // nextUpdateTime starts at 0, so the first sort runs on the first frame after time 0. For
        // example, a sort at 3.2s sets the next one for the first frame past 4.2s.
        if (Time.time > nextUpdateTime)
        {
            SortRank();
            nextUpdateTime = Time.time + updateInterval;
        }
    }
    public void SortRank()
    {
        // CompareByScore reads Score, which asks PlaneMgr for the live total on every comparison.
        m_ranks.Sort(CharacterRank.CompareByScore);     // 一秒排序一次
    }

    /// <summary>
    /// This one list is reused by every GetPrefixRankCast call, so a result kept by a caller is
    /// cleared and refilled by the next call.
    /// </summary>
    static List<CharacterRank> list = new List<CharacterRank>();

    public static List<CharacterRank> GetPrefixRankCast(int count)
    {
        list.Clear();
        int c = 0;
        for (int i = 0; i < m_ranks.Count; ++i)
        {
            if (c < count)
            {
                // rank is the 0-based position from the last SortRank, not from current scores.
                // For example, count 3 gives the top three entries ranks 0, 1 and 2.
                m_ranks[i].rank = i;
                list.Add(m_ranks[i]);
                c++;
            }
            else
            {
                break;
            }
        }
        return list;
    }
    /// <summary>
    /// 排行榜
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    public static CharacterRank GetRankInfo(string _name)
    {
        for (int i = 0; i < m_ranks.Count; ++i)
        {
            if (m_ranks[i].m_name == _name)
            {
                // Stores the entry's current 0-based list position before returning it.
                // _GetRankInfo below does the same lookup.
                m_ranks[i].rank = i;
                return m_ranks[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    public static CharacterRank _GetRankInfo(string _name)
    {
        for (int i = 0; i < m_ranks.Count; ++i)
        {
            if (m_ranks[i].m_name == _name)
            {
                m_ranks[i].rank = i;
                return m_ranks[i];
            }
        }
        return null;
    }

    /// <summary>
    /// get range casts
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="_dis"></param>
    /// <returns></returns>
    public static List<CharacterCast> GetRangeCharacters(GameObject _player, float _dis, bool excludeMainPlayer = false)
    {
        List<CharacterCast> list = new List<CharacterCast>();
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            // When excludeMainPlayer is true, every non-AI cast is skipped, not just the local
            // player. The distance test is inclusive and uses full 3D distance.
            if(_cast==null ||_cast.gameObject==_player || (excludeMainPlayer && !_cast.IsAI))
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance <= _dis)
            {
                list.Add(_cast);
            }
        }
        return list;
    }

    static List<CharacterCast> nears = new List<CharacterCast>();
    /// <summary>
    /// A call with two arguments binds to this overload rather than the one with the optional flag.
    /// The result is the shared nears list, which the next call here or to GetRangePlayers clears.
    /// </summary>
    public static List<CharacterCast> GetRangeCharacters(GameObject _player, float _dis)
    {
        nears.Clear();
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if (_cast == null || _cast.gameObject == _player)
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance <= _dis)
            {
                nears.Add(_cast);
            }
        }
        return nears;
    }

    public static List<CharacterCast> GetRangePlayers(GameObject _player, float _dis)
    {
        nears.Clear();
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if (_cast == null || _cast.gameObject == _player)
            {
                continue;
            }
            // Keeps non-AI casts alone, using the same shared nears list as the two-argument
            // GetRangeCharacters.
            if(_cast.IsAI)
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance <= _dis)
            {
                nears.Add(_cast);
            }
        }
        return nears;
    }
    /// <summary>
    /// get range casts
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="_dis"></param>
    /// <returns></returns>
    public static GameObject[] GetRangeCharactersGameObject(GameObject _player, float _dis, bool excludeMainPlayer=false)
    {
        // Applies the same filters as the three-argument GetRangeCharacters but returns a new
        // array of GameObjects.
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if (_cast == null ||_cast.gameObject == _player || (excludeMainPlayer && !_cast.IsAI))
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance <= _dis)
            {
                list.Add(_cast.gameObject);
            }
        }
        return list.ToArray();
    }
    /// <summary>
    /// get casts by angle
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="_dis"></param>
    /// <param name="_angle"></param>
    /// <returns></returns>
    public static List<CharacterCast> GetRangeAngleCharacters(GameObject _player, float _dis, float _angle)
    {
        List<CharacterCast> list = new List<CharacterCast>();
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if (_cast == null)
            {
                continue;
            }
            if (_cast.gameObject.GetInstanceID() == _player.GetInstanceID())
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance <= _dis)
            {
                Vector3 tempFoward = _player.transform.rotation * Vector3.forward;
                Vector3 tempPos = _cast.gameObject.transform.position - _player.transform.position;
                // The clamp keeps rounding from pushing the dot product outside Acos's domain. The
                // angle runs from 0 to 180 and height differences count, so _angle is a
                // half-width: 45 accepts a 90° cone. A target at exactly the player's position has
                // a zero direction, giving a dot product of 0 and an angle of 90.
                float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(tempFoward.normalized, tempPos.normalized), -1f, 1f)) * Mathf.Rad2Deg;
                if (angle <= _angle)
                {
                    list.Add(_cast);
                }
            }
        }

        return list;
    }
    /// <summary>
    /// 获取最近的一个角色，带朝向度，大于朝向度的玩家默认朝向度值为360度
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="_detectAngle"></param>
    /// <param name="_detectDis"></param>
    /// <param name="isDependAngle"></param>
    /// <param name="exclusions"></param>
    /// <returns></returns>
    public static CharacterCast GetNearestCharacter(GameObject _player, float _detectAngle, float _detectDis, bool isDependAngle = true, int[] exclusions = null)
    {
        // Tracks two candidates. The main one lies within _detectAngle and is chosen by smallest
        // angle, or by smallest distance when isDependAngle is false. The fallback lies within 3
        // units and 75° and is chosen by smallest angle. The fallback is returned when no main
        // candidate is found. For example, with _detectAngle 30 a target 2 units away at 60° fails
        // the main test but is still picked by the fallback.
        float minAngle = float.MaxValue;
        float minDis = float.MaxValue;
        CharacterCast nearest = null;
        //  额外例外处理！当主播靠近面前的玩家时，无视朝向而定向优先级高的目标 
        float minAngle_single = float.MaxValue;
        CharacterCast nearest_single = null;
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if (_cast == null)
            {
                continue;
            }
            // exclusions holds GameObject instance IDs and is searched through LINQ Contains.
            if (exclusions != null && exclusions.Contains(_cast.gameObject.GetInstanceID()))
            {
                continue;
            }
            if (_cast.gameObject.GetInstanceID() == _player.GetInstanceID())
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance > _detectDis)
            {
                // Both candidates must pass this range check, so a _detectDis below 3 also
                // shortens the fallback range.
                continue;
            }
            // Facing and direction are flattened onto the XZ plane, so height differences do not
            // affect the angle.
            Vector2 attackDir = new Vector2(_player.transform.forward.x, _player.transform.forward.z);
            Vector3 p = (_cast.m_object.transform.position - _player.transform.position).normalized;
            Vector2 castDir = new Vector2(p.x, p.z);

            float angle = Vector3.Angle(attackDir, castDir);
            if (angle < 0)
            {
                angle += 360;
            }
            if (distance <= m_singleDetectDis && angle <= m_singleDetectAngle && angle < minAngle_single)
            {
                minAngle_single = angle;
                nearest_single = _cast;
            }
            if (angle > _detectAngle)
            {
                continue;
            }
            if (isDependAngle)
            {
                // The strict comparison keeps the earliest registered cast when two angles or
                // distances tie.
                if (angle < minAngle)
                {
                    minAngle = angle;
                    nearest = _cast;
                }
            }
            else
            {
                if (distance < minDis)
                {
                    minDis = distance;
                    nearest = _cast;
                }
            }
        }
        return nearest == null ? nearest_single : nearest;
    }

    /// <summary>
    /// Does the same search as GetNearestCharacter but skips AI casts, so it picks from non-AI
    /// characters alone.
    /// </summary>
    public static CharacterCast GetNearestPlayer(GameObject _player, float _detectAngle, float _detectDis, bool isDependAngle = true, int[] exclusions = null)
    {
        float minAngle =  float.MaxValue;
        float minDis =  float.MaxValue;
        CharacterCast nearest = null;
        //  额外例外处理！当主播靠近面前的玩家时，无视朝向而定向优先级高的目标 
        float minAngle_single = float.MaxValue;
        CharacterCast nearest_single = null;
        for (int i = 0; i < m_lists.Count; ++i)
        {
            CharacterCast _cast = m_lists[i];
            if(_cast != null && _cast.IsAI)
            {
                continue;
            }
            if (_cast == null)
            {
                continue;
            }
            if (exclusions != null && exclusions.Contains(_cast.gameObject.GetInstanceID()))
            {
                continue;
            }
            if (_cast.gameObject.GetInstanceID() == _player.GetInstanceID())
            {
                continue;
            }
            float distance = Vector3.Distance(_player.transform.position, _cast.m_object.transform.position);
            if (distance > _detectDis)
            {
                continue;
            }
            Vector2 attackDir = new Vector2(_player.transform.forward.x, _player.transform.forward.z);
            Vector3 p = (_cast.m_object.transform.position - _player.transform.position).normalized;
            Vector2 castDir = new Vector2(p.x, p.z);

            float angle = Vector3.Angle(attackDir, castDir);
            if (angle < 0)
            {
                angle += 360;
            }
            if (distance <= m_singleDetectDis && angle <= m_singleDetectAngle && angle < minAngle_single)
            {
                minAngle_single = angle;
                nearest_single = _cast;
            }
            if (angle > _detectAngle)
            {
                continue;
            }
            if (isDependAngle)
            {
                if (angle < minAngle)
                {
                    minAngle = angle;
                    nearest = _cast;
                }
            }
            else
            {
                if (distance < minDis)
                {
                    minDis = distance;
                    nearest = _cast;
                }
            }
        }
        return nearest == null ? nearest_single : nearest;
    }
}
