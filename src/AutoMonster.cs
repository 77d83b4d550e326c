/*
 * Waits DelayTime seconds of play and announces "Zombie Attack" once. From then on it spawns a
 * random prefab from mps at a MonsterResurgentManager point every DeltaTime seconds. This happens
 * only while MonsterArray.Count() is below MaxLimit. The timer runs only while under the cap, and
 * a round end resets it and the started flag.
 */
using UnityEngine;
using System.Collections.Generic;
public class AutoMonster : MonoBehaviour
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
                    // Restarting the timer at the start delays the first spawn. With DelayTime 30
                    // and DeltaTime 10, the title shows at 30 s and the first monster at about 40
                    // s.
                    m_passTime = 0;
                    MainUI.Instance.m_hudTitle.Add("Zombie Attack", Color.red, 4);
                }
            }
            if (isBegin)
            {
                if (m_passTime > DeltaTime)
                {
                    m_passTime = 0;
                    int iRandom = Random.Range(0, mps.Count);
                    GameObject monster = GameObject.Instantiate(mps[iRandom]);
                    monster.transform.position = MonsterResurgentManager.GetRandomResurgent();
                }
            }
        }
    }
}
