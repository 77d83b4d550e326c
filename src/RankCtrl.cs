/*
 * Rebuilds a ten-row leaderboard every frame from CharacterArray's ranking, writing name, level,
 * score and two candy bars into children named Rank1 to Rank10. On the shown board, a player
 * ranked tenth or lower takes the tenth row, or the next free row when fewer are listed. When
 * ChangeRank folds the board and the player is known, only Rank10 is refreshed, with the player's
 * own entry. Bar widths are scaled so the first row's total candy fills bgWidth. Each row's
 * particles follow whether that character's plane is carrying candy.
 */
using UnityEngine;
using NorriLia;
using System.Collections.Generic;

public class RankCtrl : MonoBehaviour
{
    public float bgWidth = 400;
    public float hideY = 311F;
    public float speed = 0.2F;
    public Color myForeColor = Color.red;
    public Color myBgColor = Color.yellow;
    public Color comForeColor = Color.blue;
    public Color comBgColor = Color.white;
    public Color myInfoColor = Color.yellow;
    public Color comColor = Color.white;

    private Vector3 oldPos;
    private float candy_factor;
    private float nextUpdateTime = -1F;
    private bool Showing = true;

    void OnEnable()
    {
        // The shown position is captured on enable; ChangeRank tweens between it and the same x
        // and z at hideY.
        oldPos = transform.localPosition;
    }

    void Update()
    {
        RefreshRankInfo();
    }

    // 刷新排行榜数据
    void RefreshRankInfo()
    {
        // rank values are zero-based: rank 9 is tenth place, which is why the displayed number
        // adds one.
        List<CharacterRank> prefix = CharacterArray.GetPrefixRankCast(10);
        if (prefix == null)
        {
            return;
        }
        PlayerManager playerManager = MainUI.Instance.playerManager;
        if (playerManager != null && playerManager.GetComponent<CharacterCast>() != null)
        {
            string name = playerManager.GetComponent<CharacterCast>().m_name;
            CharacterRank player = CharacterArray._GetRankInfo(name);
            // The early return skips the fill and hide loops, so the other rows keep whatever
            // state they had.
            if (!Showing)
            {
                Transform rank10 = transform.Find("Rank10");
                rank10.gameObject.SetActive(true);
                if (player != null)
                    SetRankInfo(rank10, player);
                return;
            }
            // Replacing the tenth row, or appending when the list is short, keeps the player's own
            // entry on the shown board.
            if (player != null && player.rank >= 9)
            {
                if (prefix.Count >= 10)
                {
                    prefix[9] = player;
                }
                else
                {
                    prefix.Add(player);
                }
            }
        }
        if (prefix.Count > 0)
        {
            // The first row sets the scale: with bgWidth 400 and a total of 200, candy_factor is
            // 2, so a row holding 50 gets a bar 100 wide.
            InitCandyFactor(prefix[0]);
        }
        for (int i = 0; i < prefix.Count; i++)
        {
            CharacterRank rank = prefix[i];
            Transform gRank = transform.Find("Rank" + (i + 1));
            // Rows with a missing character or row object are skipped, not hidden, so they keep
            // their previous contents.
            if (rank == null || rank.target == null || gRank == null)
            {
                continue;
            }
            gRank.gameObject.SetActive(true);
            SetRankInfo(gRank, rank);
        }
        // 隐藏剩余榜单
        for (int i = prefix.Count; i < 10; i++)
        {
            Transform gRank = transform.Find("Rank" + (i + 1));
            gRank.gameObject.SetActive(false);
        }
    }

    private void InitCandyFactor(CharacterRank characterRank)
    {
        // 糖果乘数
        if (PlaneMgr.Inst != null)
        {
            int total = PlaneMgr.Inst.GetAllCandy(characterRank.m_name);
            // A total of zero gives a factor of 0 instead of a division by zero, which makes every
            // bar zero wide.
            candy_factor = total > 0 ? bgWidth / total : 0F;
        }
    }

    void SetRankInfo(Transform gRank, CharacterRank rankInfo)
    {
        ParticleSystem ps = gRank.GetComponentInChildren<ParticleSystem>();
        if (ps != null)
        {
            if (rankInfo.target != null)
            {
                // PlaneController.init sets isMovingCandy and ReturnPlane clears it, so particles
                // play only during a plane's flight.
                ps.enableEmission = rankInfo.target.GetComponent<CharacterStatus>().isMovingCandy;
            }
            else
            {
                ps.enableEmission = false;
            }
        }
        UILabel l_name = gRank.Find("PlayerLabel").GetComponent<UILabel>();
        UILabel l_score = gRank.Find("Score").GetComponent<UILabel>();
        UILabel l_lv = gRank.Find("Lv").GetComponent<UILabel>();
        l_name.text = rankInfo.m_name;
        CharacterStatus cs = rankInfo.target.GetComponent<CharacterStatus>();
        l_lv.text = string.Format("Lv.{0}", cs.LEVEL);
        l_score.text = rankInfo.Score.ToString();
        // 排名大于第四的显示具体名次
        if (rankInfo.rank >= 4)
        {
            UILabel l_rank = gRank.Find("l_rank").GetComponent<UILabel>();
            l_rank.text = (rankInfo.rank + 1).ToString();
        }
        UISprite sp_bgColor = gRank.Find("Bg_total").GetComponent<UISprite>();
        UISprite sp_foreColor = gRank.Find("Bg_plane").GetComponent<UISprite>();
        // The local player's row gets the my colors and the Icon; every other row gets the com
        // colors.
        string self_name = MainUI.Instance.playerManager != null ? MainUI.Instance.playerManager.GetComponent<CharacterCast>().m_name : null;
        if (rankInfo.m_name == self_name)
        {
            l_name.color = myInfoColor;
            l_score.color = myInfoColor;
            l_lv.color = myInfoColor;
            sp_bgColor.color = myBgColor;
            sp_foreColor.color = myForeColor;
            gRank.Find("Icon").gameObject.SetActive(true);
        }
        else
        {
            l_name.color = comColor;
            l_score.color = comColor;
            l_lv.color = comColor;
            sp_bgColor.color = comBgColor;
            sp_foreColor.color = comForeColor;
            gRank.Find("Icon").gameObject.SetActive(false);
        }
        if (PlaneMgr.Inst == null)
            return;
        //计算糖果
        // The back bar is all candy and the front bar is only plane-moved candy, so the front bar
        // is the shorter one while Money is not negative.
        sp_bgColor.width = (int)(PlaneMgr.Inst.GetAllCandy(rankInfo.m_name) * candy_factor);
        // Both bars use the first row's candy_factor, so a row with more total candy than the
        // first row can be wider than bgWidth.
        sp_foreColor.width = (int)(PlaneMgr.Inst.GetCandyCount(rankInfo.m_name) * candy_factor);
        // The place sprite is hidden for rank 9 on both views.
        if (rankInfo.rank == 9)
        {
            gRank.Find("s_rank").gameObject.SetActive(false);
        }


        // On the folded view, ranks 0 to 2 show the sprites Rank1 to Rank3; on the shown board the
        // sprite is left as it was, except at rank 9.
        if (!Showing)
        {
            if (rankInfo.rank <= 2)
            {
                UISprite sp_rank = gRank.Find("s_rank").GetComponent<UISprite>();
                sp_rank.gameObject.SetActive(true);
                sp_rank.spriteName = "Rank" + (rankInfo.rank + 1);
            }
            else
            {
                gRank.Find("s_rank").gameObject.SetActive(false);
            }
        }
    }

    public void ChangeRank()
    {
        Transform button = transform.Find("btn_change");
        // Switches between the shown and folded views; the arrow is set to 180 or 0 degrees and
        // the panel tweens over speed seconds.
        Showing = !Showing;
        Transform arrow = button.Find("icon");
        if (Showing)
            arrow.SetLocalEulerAnglesZ(180);
        else
        {
            arrow.SetLocalEulerAnglesZ(0);
        }
        Vector3 target = Showing ? oldPos : new Vector3(oldPos.x, hideY, oldPos.z);
        TweenPosition.Begin(gameObject, speed, target, false);

    }
}
