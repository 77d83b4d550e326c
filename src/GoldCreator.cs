/*
 * Queues gold pickups that report themselves lost and calls Recover on them in batches, only while
 * elapsed time lies strictly between StartTime and EndTime. Start links each child GoldMp to this
 * creator, LostGold queues one, and Update releases the whole queue every TickTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
public class GoldCreator : MonoBehaviour
{
    public float StartTime;
    public float EndTime;
    public float TickTime;
    private float m_passTime;
    private float m_sumTime;
    List<GoldMp> lostGolds = new List<GoldMp>();
    // Use this for initialization
    void Start()
    {
        // Starting at TickTime lets the first batch recover on the first frame inside the window.
        m_passTime = TickTime;

        GoldMp[] golds = this.gameObject.GetComponentsInChildren<GoldMp>();
        foreach (GoldMp gold in golds)
        {
            gold.creator = this;
        }
    }

    public void LostGold(GoldMp _gold)
    {
        lostGolds.Add(_gold);
    }

    // Update is called once per frame
    void Update()
    {
        if (TimeCountdown.Instance.isOver)
        {
            // Once the countdown is over, elapsed time restarts from zero.
            m_sumTime = 0;
            return;
        }
        m_sumTime += Time.deltaTime;
        // With StartTime 2 and EndTime 10, batches run only while elapsed time is above 2 and
        // below 10.
        if (m_sumTime >= EndTime || m_sumTime <= StartTime)
        {
            return;
        }
        m_passTime += Time.deltaTime;
        if (m_passTime >= TickTime)
        {
            m_passTime = 0;
            for (int i = 0; i < lostGolds.Count; ++i)
            {
                lostGolds[i].Recover();
            }
            lostGolds.Clear();
        }
    }
}
