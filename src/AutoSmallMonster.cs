/*
 * Spawns random prefabs from mps at SmallMonsterResurgentManager points every DeltaTime seconds.
 * Spawning starts after a DelayTime wait, with no announcement. Its cap checks the same
 * MonsterArray.Count() as AutoMonster, so both spawners share one monster limit. A round end
 * resets the timer and the started flag.
 */
using UnityEngine;
using System.Collections.Generic;
public class AutoSmallMonster : MonoBehaviour
{
    public List<GameObject> mps = new List<GameObject>();

    public float DeltaTime = 10f;
    public float m_passTime = 0;

    public int MaxLimit = 20;

    public float DelayTime = 30;

    float m_sumTime = 0;
    public bool isBegin = false;
    void Update()
    {
        if (TimeCountdown.Instance.isOver)
        {
            m_passTime = 0;
            isBegin = false;
            m_sumTime = 0;
            return;
        }
        m_sumTime += Time.deltaTime;
        if (MaxLimit > MonsterArray.Count())
        {
            m_passTime += Time.deltaTime;
            if (m_passTime >= DelayTime)
            {
                if (isBegin == false)
                {
                    isBegin = true;
                    // Clearing the timer here pushes the first spawn to DelayTime plus DeltaTime,
                    // 40 s with the defaults.
                    m_passTime = 0;
                }
            }
            if (isBegin)
            {
                if (m_passTime > DeltaTime)
                {
                    m_passTime = 0;
                    int iRandom = Random.Range(0, mps.Count);
                    GameObject monster = GameObject.Instantiate(mps[iRandom]);
                    monster.transform.position = SmallMonsterResurgentManager.GetRandomResurgent();
                }
            }
        }
    }
}
