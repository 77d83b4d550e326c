/*
 * Counts frames each Update and recomputes FPS roughly every half second of real time, then draws
 * the sibling Reporter's GUI with the FPS label beneath it.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;

	double m_dFastInterval;
	int m_iFrames = 0;
	float m_fCurrFPS = 0;
	float m_fFPSUpdateInterval = 0.5f;

	// Constructor
	public ReporterGUI()
	{
	}

	void Awake()
	{
		this.reporter = this.gameObject.GetComponent<Reporter> ();
	}
	
	void Update()
	{
		m_iFrames++;
		float fNowTime = Time.realtimeSinceStartup;
		
		// For example, 30 frames over 0.5 seconds gives 60.00 FPS.
		if (fNowTime > m_dFastInterval + m_fFPSUpdateInterval)
		{
			//更新间隔：根据相隔的时间，和总共的帧数，计算FPS
			m_fCurrFPS = (float)(m_iFrames/(fNowTime - m_dFastInterval));
			m_iFrames = 0;
			m_dFastInterval = fNowTime;
		}

	}

	void OnGUI()
	{
		this.reporter.OnGUIDraw ();

		GUI.color = Color.yellow;
		GUILayout.Label ("FPS:" +m_fCurrFPS.ToString("f2"));
		GUI.color = Color.white;
	}
   
}
