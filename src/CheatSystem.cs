/*
 * Once per interval seconds, the character carrying this component may receive free candy, either
 * into its inventory or through PlaneMgr, plus matching fury. Both checks use the player's rank
 * from CharacterArray and this character's money. Both require this character to be farther than
 * minDist from the player and not moving candy. The plane variant also needs at least
 * cheatPlaneMin money and a passing random roll. The two grants are tested independently, so one
 * tick can give both.
 */
using System;
using Lit.Unity;
using UnityEngine;

public class CheatSystem : LitBehaviour
{
    public float interval = 1f;

    public float minDist = 50f;

    public int minRank = 8;

    public int rankMaxCandy = 100;

    public int comMaxCandy = 50;

    public float cheatPlaneFactor = 0.2f;

    public int cheatPlaneMin = 50;

    [SpaceAttribute]
    public int minAddCandy = 1;

    public int maxAddCandy = 10;

    private float lastCheatTime = -1f;

    private void Update()
    {
        // lastCheatTime holds the next allowed time and starts at -1, so the first frame already
        // runs the checks.
        if (Time.time > lastCheatTime)
        {
            lastCheatTime = Time.time + interval;
            TryToCheat();
            TryToCheatPlane();
        }
    }

    private void TryToCheat()
    {
        if (!AbleToCheat())
        {
            return;
        }

        // Integer Random.Range excludes its upper bound, hence the +1: the defaults give 1 to 10
        // inclusive.
        var addCandyCount = UnityEngine.Random.Range(minAddCandy, maxAddCandy + 1);

        var ci = GetComponent<CharacterInventory>();
        if (ci != null)
        {
            ci.Money += addCandyCount;
            AddFuryValue(addCandyCount);
        }
    }

    private void TryToCheatPlane()
    {
        if (!AbleToCheatPlane())
        {
            return;
        }
        var addCandyCount = UnityEngine.Random.Range(minAddCandy, maxAddCandy + 1);
        AddFuryValue(addCandyCount);
        PlaneMgr.Inst.AddCandy(gameObject, addCandyCount);
    }

    private void AddFuryValue(int candyCount)
    {
        var ci = GetComponent<CharacterInventory>();
        if (ci)
        {
            // Fury grows by PerFuryValue per candy and is capped at MaxFuryValue. For example,
            // PerFuryValue 2, 7 candies, current 90 and max 100 give min(104, 100) = 100.
            ci.furyValue = Mathf.Min(ci.furyValue + ci.PerFuryValue * candyCount, ci.MaxFuryValue);
        }
    }

    private bool AbleToCheatPlane()
    {
        if (MainUI.Instance.playerManager == null)
        {
            return false;
        }
        string tName = MainUI.Instance.playerManager.GetComponent<CharacterCast>().m_name;
        CharacterRank ch = CharacterArray._GetRankInfo(tName);
        if (ch == null)
        {
            return false;
        }
        // The stored rank plus one is compared with minRank. For example, a stored rank of 7 gives
        // 8, which still passes the default minRank of 8.
        int crtRank = ch.rank + 1;
        var money = GetComponent<CharacterInventory>().Money;

        var player = MainUI.Instance.playerManager;
        if (player == null)
        {
            return false;
        }

        var dist = Vector3.Distance(player.transform.position, transform.position);

        // Qualifies when the player ranks within minRank and this character has under
        // rankMaxCandy, or whenever it has at most comMaxCandy.
        bool atSpecLocRank = (crtRank <= this.minRank && money < this.rankMaxCandy)
                        || (money <= this.comMaxCandy);
        var atSpecLocSpec = atSpecLocRank && dist > this.minDist;

        // rndNum is uniform over 0 to 100 inclusive. With factor 0.2 it passes when at least 20,
        // which is 81 of 101 outcomes.
        var rndNum = 100 - UnityEngine.Random.Range(0, 101);
        var atPer = rndNum >= this.cheatPlaneFactor * 100.0f;

        var crtMoving = GetComponent<CharacterStatus>().isMovingCandy;
        // With the defaults, a player ranked 8 or better lets money from 50 to 99 qualify;
        // otherwise only exactly 50 does.
        return atSpecLocSpec && money >= this.cheatPlaneMin && atPer && !crtMoving;
    }

    private bool AbleToCheat()
    {
        if (MainUI.Instance.playerManager == null)
        {
            return false;
        }
        string tName = MainUI.Instance.playerManager.GetComponent<CharacterCast>().m_name;
        CharacterRank ch = CharacterArray._GetRankInfo(tName);
        if (ch == null)
        {
            return false;
        }
        int crtRank = ch.rank + 1;
        var money = GetComponent<CharacterInventory>().Money;

        var player = MainUI.Instance.playerManager;
        if (player == null)
        {
            return false;
        }

        var dist = Vector3.Distance(player.transform.position, transform.position);
        var crtMoving = GetComponent<CharacterStatus>().isMovingCandy;
        var atSpecLoc = !crtMoving && ((crtRank <= this.minRank && money < this.rankMaxCandy)
                        || (money <= this.comMaxCandy)) && dist > this.minDist;
        return atSpecLoc;
    }
}
