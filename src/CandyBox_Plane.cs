/*
 * Drives a progress bar for a plane's candy zone from enter and exit calls. OccupyEnter switches
 * to InCircle, shows the occupied background and empties the bar; OccupyExit switches to
 * OutCircle, shows the exit background and records the start time. Update then fills the bar over
 * plane.maxOutTime seconds while outside and does nothing while inside. OnDisable returns to
 * Readying.
 */
using UnityEngine;


public class CandyBox_Plane : MonoBehaviour
{
    public enum State
    {
        Readying,
        InCircle,
        OutCircle
    }

    public UISprite progress;

    public GameObject Normal;
    public GameObject Candy;
    public UIPlayTween playTween;
    public GameObject OccupyBg;
    public GameObject exitBg;

    public PlaneController plane;
    
    
    /// <summary>
    /// Fill per second, 1/maxOutTime; for example maxOutTime 5 gives 0.2, reaching full after 5
    /// seconds.
    /// </summary>
    private float anim_speed;
    private float startTime;
    private State curState;

    void Update()
    {
        if (curState == State.InCircle)
        {
            UpdateInCircle();
        }
        else
        {
            UpdateOutCircle();
        }
    }

    void UpdateOutCircle()
    {
        // In Readying anim_speed is zero, so the fill stays at 0.
        float curTime = Time.time - startTime;
        progress.fillAmount = curTime * anim_speed;
    }

    void UpdateInCircle()
    {
        
    }

    void Reset()
    {
        progress.fillAmount = 0;
    }

    public void OccupyEnter()
    {
        if (OccupyBg)
        {
            if (!OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(true);
                exitBg.SetActive(false);
            }

            curState = State.InCircle;
            Reset();
        }
    }

    public void OccupyExit()
    {
        if (OccupyBg)
        {
            if (OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(false);
                exitBg.SetActive(true);
            }
            curState = State.OutCircle;
            anim_speed = 1.0f / plane.maxOutTime;
            startTime = Time.time;
        }

    }

    // 动画播放完毕之后清理
    public void OnAnimFinish()
    {
        if (Normal.activeInHierarchy)
        {
            Normal.SetActive(false);
        }

        if (OccupyBg)
        {
            if (OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(false);
            }
        }
    }

    public void OnDisable()
    {
        curState = State.Readying;
        anim_speed = 0;
    }
}
