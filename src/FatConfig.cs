/*
 * Builds step thresholds for the fat system from an inspector list. Start fills static lists with
 * i/Count for each entry plus a closing 1, and the static helpers convert between HP and step
 * indices using them. The lists are shared by every instance and rebuilt by each Start, so Start
 * must run before RevertStep, RevertHP or isLastStep are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class FatRate
{
    [SerializeField]
    public int step;
    [SerializeField]
    public float fat;
}

public class FatConfig : MonoBehaviour
{
    [SerializeField]
    public List<FatRate> m_fats = new List<FatRate>();

    private static List<FatRate> m_curFats = new List<FatRate>();
    private static List<float> m_stepList = new List<float>();

    /// <summary>
    /// Clamps steps past the end to the last entry. An empty list makes the index -1 and throws.
    /// </summary>
    public FatRate GetFatRate(int _step)
    {
        if (_step < m_fats.Count)
            return m_fats[_step];

        return m_fats[m_fats.Count - 1];
    }

    void Start()
    {
        m_stepList.Clear();
        m_curFats.Clear();

        for (int i = 0; i < m_fats.Count; i++)
        {
            float cur = (float)i / m_fats.Count;
            m_stepList.Add(cur);
            m_curFats.Add(m_fats[i]);
        }

        m_stepList.Add(1);
    }

    public static int RevertStep(float _value, float _MaxValue)
    {
        // Works on HP lost rather than HP left. For example, with max 100 and HP 70, 30 is lost
        // and the thresholds are 0, 25, 50, 75 and 100. At i=0, 30 exceeds both 0 and 25. At i=1,
        // 30 exceeds 25 but is at most 50, so the result is 2.
        _value = _MaxValue - _value;

        for (int i = 0; i < m_stepList.Count; i++)
        {
            float cur = _MaxValue * m_stepList[i];
            if (_value <= cur)
                return i;
            else if(_value > cur)
            {
                if (i + 1 >= m_stepList.Count)
                {

                }
                else
                {
                    float next = _MaxValue * m_stepList[i + 1];
                    if (_value <= next)
                        return i + 1;
                }
            }
        }

        return m_curFats.Count - 1;
    }

    public static float RevertHP(int _step, float _maxValue)
    {
        return m_stepList[_step] * _maxValue;
    }
	
	public static bool isLastStep(float m_hp , float _maxValue)
	{
		// Step 1 is the first nonzero threshold. With 4 entries and max 100, this is true once HP
		// is 25 or less.
		float lastHP = RevertHP (1, _maxValue);		
		return m_hp <= lastHP;
	}
}
