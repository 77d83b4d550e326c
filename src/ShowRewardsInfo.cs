/*
 * Shows the local player's placing and the points it earns, then fills a progress bar toward
 * totalScore over several frames. OnEnable computes the target fraction once, and Update advances
 * toward it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowRewardsInfo : MonoBehaviour
{
    private float targetProgress;
    private float curProgress;
    private UIProgressBar progress;
    //积分列表
    public int totalScore = 2000;
    public List<int> scores = new List<int>();
    public float speed = 0.5f;
    // Use this for initialization
    void OnEnable()
    {
        InitShowInfo();
    }

    // Update is called once per frame
    void Update()
    {
        // The bar stops only once it passes the target, so it can end up to one frame's step
        // beyond it.
        if (curProgress > targetProgress) {
            return;
        }
        curProgress += Time.deltaTime * speed;
        progress.value = curProgress;
    }

    void InitShowInfo() {
        UILabel l_rankInfo = transform.Find("l_rankInfo").GetComponent<UILabel>();
        UILabel l_score = transform.Find("l_score").GetComponent<UILabel>();
        progress = transform.Find("progress").GetComponent<UIProgressBar>();
        string nick = "Player";
        int index = CharacterArray._GetRankInfo(nick).rank;
        int gScore = 0;
        // An index past the end of scores uses the last entry and a negative one leaves 0; with
        // scores {500,300,100}, rank index 4 gives 100.
        if (index >= 0 && index < scores.Count) {
            gScore = scores[index];
        }

        if (index >= scores.Count && scores.Count > 0) {
            gScore = scores[scores.Count - 1];
        }

        l_rankInfo.text = string.Format("你名列第[DCFF00FF]{0}[-]，获得了[DCFF00FF]{1}[-]积分！", index + 1, gScore);
        l_score.text = string.Format("{0}/{1}", gScore, totalScore);
        targetProgress = (float)gScore / totalScore;
    }
}
