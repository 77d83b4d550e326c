using UnityEngine;

/// <summary>
/// Switches its child hearts back on every TickTime once eaten, while the round time lies between
/// StartTime and EndTime, as GoldCreator does for coins.
/// </summary>
public class HeartCreator : MonoBehaviour
{
    public float StartTime;
    public float EndTime;
    public float TickTime;
    private float m_passTime;
    private float m_sumTime;
    private HeartMp[] hearts;

    void Start()
    {
        m_passTime = TickTime;
        hearts = GetComponentsInChildren<HeartMp>();
        foreach (HeartMp heart in hearts)
        {
            heart.creator = this;
        }
    }

    void Update()
    {
        if (TimeCountdown.Instance.isOver)
        {
            m_sumTime = 0;
            return;
        }
        m_sumTime += Time.deltaTime;
        if (m_sumTime >= EndTime || m_sumTime <= StartTime)
        {
            return;
        }
        m_passTime += Time.deltaTime;
        if (m_passTime >= TickTime)
        {
            m_passTime = 0;
            foreach (HeartMp heart in hearts)
            {
                if (!heart.isActive())
                    heart.Recover();
            }
        }
    }
}
