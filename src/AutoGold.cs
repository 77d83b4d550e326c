/*
 * Every DeltaTime seconds, spawns a random prefab from mps at a point from GoldResurgentManager.
 * It keeps doing so until the static m_Gold, which is shared by all instances and only incremented
 * here, reaches MaxLimit. Random.Range with ints excludes the upper bound, so every list index can
 * be chosen.
 */
using UnityEngine;
using System.Collections.Generic;
public class AutoGold : MonoBehaviour
{
    public List<GameObject> mps = new List<GameObject>();

    public float DeltaTime = 10f;
    public float m_passTime = 0;

    public int MaxLimit = 20;
    public static int m_Gold = 0;
    void Update()
    {
        if (MaxLimit > m_Gold)
        {
            m_passTime += Time.deltaTime;
            if (m_passTime > DeltaTime)
            {
                m_passTime = 0;
                int iRandom = Random.Range(0, mps.Count);
                GameObject gold = GameObject.Instantiate(mps[iRandom]);
                gold.transform.position = GoldResurgentManager.GetRandomResurgent();
                m_Gold++;
            }
        }
    }
}
