using System.Timers;

using UnityEngine;

public class MonsterCast : MonoBehaviour
{
    private MonsterCreator m_creator;

    void Awake()
    {
        MonsterArray.AddMonsterCast(this);
    }

    void Start()
    {
        // Only a MonsterCreator binds itself; the waves' monsters have no creator.
        if (m_creator)
            m_creator.m_exist = true;
    }

    void OnDestroy()
    {
        MonsterArray.RemoveMonsterCast(this);
        if (m_creator)
            m_creator.m_exist = false;
    }


    /// <summary>
    /// 绑定速度
    /// </summary>
    /// <param name="_creator">MonsterCreator.</param>
    public void BindCreator(MonsterCreator _creator)
    {
        this.m_creator = _creator;
    }
}
