/*
 * Counts down m_maxTime seconds, one tick per second, into an m:ss label. In the last Countdown
 * seconds it reveals a red seconds label. At zero it shows the exit panel and stops ticking.
 * Instance is set in Awake for global access, and ExitGame clears all PlayerPrefs and reloads the
 * Main scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class TimeCountdown : MonoBehaviour
{
    public static TimeCountdown Instance;
    public UILabel m_label;
    public int m_maxTime = 300;
    public int m_passTime = 0;
    bool m_notOver = false;
    public int restTime { get { return m_maxTime - m_passTime; } }
    public bool isOver { get { return !m_notOver; } }
    public GameObject redTime;
    public int Countdown = 30;
    private UILabel l_redTime;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        m_label.gameObject.SetActive(true);
        m_label.text = " ";
        // redTime needs a child named exactly "Label (2)" with a UILabel.
        l_redTime = redTime.transform.Find("Label (2)").GetComponent<UILabel>();
        // The first tick comes after 1 second, and then one comes every second until CancelInvoke.
        InvokeRepeating("TimeMethod", 1, 1);
        redTime.SetActive(false);
    }
    private void TimeMethod()
    {
        m_passTime++;
        int _rest = m_maxTime - m_passTime;
        // m_notOver turns false once the remaining time reaches 0, which makes isOver true.
        m_notOver = _rest > 0 ? true : false;
        TimeSpan res = new TimeSpan(0, 0, _rest);
        // Pads single-digit seconds, so 65 remaining seconds shows 1:05 instead of 1:5.
        if (res.Seconds < 10)
        {
            m_label.text = res.Minutes + ":0" + res.Seconds;
        }
        else
        {
            m_label.text = res.Minutes + ":" + res.Seconds;
        }

        // With Countdown 30 and 25 seconds left, the red label shows "25s"; below 60 seconds,
        // Seconds equals the total.
        if (res.TotalSeconds < Countdown)
        {
            if (! redTime.activeSelf)
            {
                redTime.SetActive(true);
            }
            l_redTime.text = string.Format("{0}s", res.Seconds);
        }

        if (isOver)
        {
            MainUI.Instance.ExitGame.SetActive(true);
            CancelInvoke();
        }
    }
    public void ExitGame()
    {
        GameManager  _gameManager= MainUI.Instance.gameManager;
		MainUI.Instance.ExitGame.SetActive(false);
        PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Main");
    }
}
