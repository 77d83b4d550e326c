/*
 * Shows an on-screen frame rate averaged over a 30-slot ring buffer of 1/deltaTime values.
 * Unfilled slots count as zero, so the reading starts low for the first 30 frames.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    const int numSamples = 30;
    float m_fps = 0.00f;
    int m_currentFpsList = 0;
    private float[] m_fpsList = new float[numSamples];
    GUIStyle m_style = new GUIStyle();

    void Start()
    {
        for (int i = 0; i < numSamples; i++)
        {
            m_fpsList[i] = 0.00f;
        }

        // The font size reuses numSamples, giving 30.
        m_style.fontSize = numSamples;
        m_style.normal.textColor = Color.green;
    }

    void OnGUI()
    {
        GUILayout.Label(" " + m_fps.ToString("f2"), m_style);
    }

    void Update()
    {
        m_fpsList[m_currentFpsList++] = 1.0f / Time.deltaTime;
        if (m_currentFpsList >= numSamples)
            m_currentFpsList = 0;

        float sum = 0;
        for (int i = 0; i < numSamples; ++i)
            sum += m_fpsList[i];

        m_fps = sum / numSamples;
    }



}
