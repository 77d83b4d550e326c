/*
 * Stun skill driven by Spell events. Each event replaces two boolean freeze buffs, one for speed
 * and one for attack, sets the exit time and replaces the effect on the target. OnStay ends the
 * skill through OnDeath once that time passes, and CleanUpHook removes both buffs and the effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewSkillStun : NewSkillGeneral
{
    public NewSkillStunData m_data;
    public GameObject applyEFF;

    public float? exitTime;

    public BuffGeneral<bool> speedFrozenBuf;
    public BuffGeneral<bool> attackFrozenBuf;

    public NewSkillStun(long aOwnerId, String aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        this.m_canSwap = canSwap;
        this.skillTriggerType = tp;

        CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
        m_data = aData as NewSkillStunData;
        OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get { return m_data; }
    }

    protected override bool triggerAnimOnInit
    {
        get
        {
            return false;
        }
    }

    //cleanup old effect
    private void CleanUpEff()
    {
        if (applyEFF != null)
        {
            GameObject.Destroy(applyEFF);
            applyEFF = null;
        }
    }

    /// <summary>
    /// Reached through OnEvent, so a skill of trigger type Anim never gets here. A second Spell
    /// before exitTime restarts the timer and swaps in fresh buffs, so the stun is extended rather
    /// than stacked.
    /// </summary>
    public override void OnEventHook(eventTp etp, List<object> paramAction, object paramPred)
    {
        if (etp != NewSkillBase.eventTp.Spell)
        {
            return;
        }

       //prepare buffer
        PrepareBuffer();

       // Example: lastingTime 2 and a Spell at t=50 end the stun on the first OnStay after t=52.
       exitTime = Time.realtimeSinceStartup + m_data.lastingTime;

       //effect provider
       CleanUpEff();
       applyEFF = CommonParam.GetInst().GenEff(m_data.applyEffName, this.target.transform, true);
    }

    private void CleanUpBuf()
    {
        if (speedFrozenBuf != null)
        {
            Singleton<BuffMgr>.GetInst().DelBuff(speedFrozenBuf.index, speedFrozenBuf.tag);
            speedFrozenBuf = null;
        }

        if (attackFrozenBuf != null)
        {
            Singleton<BuffMgr>.GetInst().DelBuff(attackFrozenBuf.index, attackFrozenBuf.tag);
            attackFrozenBuf = null;
        }
    }

    public void PrepareBuffer()
    {
        // Removes any earlier pair first, so at most one pair of freeze buffs is held at once.
        CleanUpBuf();

        speedFrozenBuf = new BuffGeneral<bool>();
        speedFrozenBuf.val = true;
        speedFrozenBuf.instanceTagPre = tag;
        speedFrozenBuf.targetTag = BuffTargetDesc.speedFrozen;
        Singleton<BuffMgr>.GetInst().AddNewBuff(speedFrozenBuf);

        attackFrozenBuf = new BuffGeneral<bool>();
        attackFrozenBuf.val = true;
        attackFrozenBuf.instanceTagPre = tag;
        attackFrozenBuf.targetTag = BuffTargetDesc.attackFrozen;
        Singleton<BuffMgr>.GetInst().AddNewBuff(attackFrozenBuf);
    }

    public override void OnStay()
    {
        base.OnStay();

        if (exitTime != null)
        {
            if (Time.realtimeSinceStartup > exitTime)
            {
                // Cleared before OnDeath so later OnStay calls cannot end the skill again.
                exitTime = null;

                //due to callback swap function
                OnDeath();
            } 
        }
    }

    public override void CleanUpHook()
    {
        //check bufs
        CleanUpBuf();

        //check applyEFF
        CleanUpEff();
    }
}
