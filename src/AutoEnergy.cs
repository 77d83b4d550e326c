/*
 * Spawns potion prefabs from mps in list order at random points from EnergyResurgentManager.
 * Spawning starts after m_delayTime seconds, which are announced once with a HUD title. It stops
 * once the static count reaches MaxLimit. When TimeCountdown reports the round is over, the timer,
 * the count and the list index reset.
 */
using UnityEngine;
using System.Collections.Generic;
public class AutoEnergy : MonoBehaviour
{
    public List<GameObject> mps = new List<GameObject>();

    public float DeltaTime = 10f;
    public float m_passTime = 0;

    public int MaxLimit = 20;
    /// <summary>
    /// Static, so every AutoEnergy instance shares it. This class only increments it, so it counts
    /// spawns rather than live potions.
    /// </summary>
    public static int m_Energy = 0;

    public float m_delayTime = 30f;
	
    bool m_isBegin = false;
    int Index=0;
	void Update ()
    {
        if (TimeCountdown.Instance.isOver)
        {
            m_passTime = 0;
            m_isBegin = false;
            m_Energy = 0;
            Index = 0;
            return;
        }
        if (MaxLimit > m_Energy)
        {
            m_passTime += Time.deltaTime;
            // Both checks apply after every reset of m_passTime. With m_delayTime 30 and DeltaTime
            // 10, a spawn happens each 30 s, not each 10 s.
            if (m_passTime >= m_delayTime)
            {
                if (m_isBegin == false)
                {
                    MainUI.Instance.m_hudTitle.Add("Center platform refreshing Special Potion", Color.red, 9);
                    m_isBegin = true;
                }
                if (m_passTime > DeltaTime)
                {
                    m_passTime = 0;

                    GameObject potion = GameObject.Instantiate(mps[Index]);
                    potion.transform.position = EnergyResurgentManager.GetRandomResurgent();
                    m_Energy++;
                    Index++;
                    // Wraps around, so with 3 prefabs the indexes go 0, 1, 2, 0, …
                    if (Index >= mps.Count)
                    {
                        Index = 0;
                    }
                }
            }
        }
    }
}
