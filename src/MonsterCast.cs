using System.Timers;

using UnityEngine;

public class MonsterCast : MonoBehaviour
{
    private MonsterCreator m_creator;

    void Start()
    {
        // BindCreator must run before Start and before destruction, or m_creator is null here.
        m_creator.m_exist = true;
    }

    void OnDestroy()
    {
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
