/*
 * Skill that encases the target: on trigger it registers two bool buffs with BuffMgr
 * (jingZhongZhao and speedFrozen targets) and spawns a model object and an effect on the target.
 * Only the effect is destroyed after effLastingTime in OnStay; the model and both buffs stay until
 * an AttackInput event or CleanUpHook removes them. Each create step clears the previous objects
 * or buffs first, so repeated triggers never hold more than one of each.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewSkillIceBox : NewSkillGeneral
{
    public NewSkillIceBoxData m_data;

    public BuffGeneral<bool> invincibleBuf;
    public BuffGeneral<bool> speedFrozen;
    public GameObject iceBoxEff;
    public GameObject iceBoxObj;
    public float ? expireTime;

    public NewSkillIceBox(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillIceBoxData;

        this.OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get
        {
            return this.m_data;
        }
    }
    public override void TriggerHook()
    {
        if (target != null && owner != null)
        {
            PrepareBuffer();
            TriggerEffAndObj();
        }
    }

    public override void OnEventHook(NewSkillBase.eventTp etp, List<object> paramAction, System.Object paramPred)
    {
        if (etp == NewSkillBase.eventTp.AttackInput)
        {
            // Any attack input ends the state: both buffs, the model and the effect are removed
            // together.
            CleanUpBuf();
            CleanUpEffAndObj();
        }
    }

    public override void OnStay()
    {
        base.OnStay();
        if (expireTime != null)
            if (expireTime < Time.realtimeSinceStartup)
            {
                // Only the effect goes here; iceBoxObj stays until attack input or cleanup.
                CleanUpEff();
                expireTime = null;
            }
    }
    public void PrepareBuffer()
    {
        CleanUpBuf();
        //冻结状态
        invincibleBuf = new BuffGeneral<bool>();
        invincibleBuf.val = true;
        invincibleBuf.instanceTagPre = tag;
        invincibleBuf.targetTag = BuffTargetDesc.jingZhongZhao;
        BuffMgr.GetInst().AddNewBuff(invincibleBuf);
        //移速归零
        speedFrozen = new BuffGeneral<bool>();
        speedFrozen.val = true;
        speedFrozen.instanceTagPre = tag;
        speedFrozen.targetTag = BuffTargetDesc.speedFrozen;
        BuffMgr.GetInst().AddNewBuff(speedFrozen);
    }

    void TriggerEffAndObj()
    {
        // Clears the earlier model and effect so a retrigger replaces them.
        CleanUpEffAndObj();
        //生成冰箱模型
        if (target != null)
        {
            iceBoxObj = CommonParam.GetInst().GenEff(m_data.applyObjName, target.transform, true);
        }
        //生成冰箱特效
        if (target != null)
        {
            iceBoxEff = CommonParam.GetInst().GenEff(m_data.applyEffName, target.transform, true);
            // E.g. with effLastingTime left at its default 0, the effect is removed on the first
            // OnStay after the trigger.
            expireTime = Time.realtimeSinceStartup + m_data.effLastingTime;

        }
    }
    void CleanUpBuf()
    {
        if (invincibleBuf != null)
        {
            // Each buff is deleted by its own index and tag, then nulled so a repeat call skips
            // it.
            BuffMgr.GetInst().DelBuff(invincibleBuf.index, invincibleBuf.tag);
            invincibleBuf = null;
        }
        if (speedFrozen != null)
        {
            BuffMgr.GetInst().DelBuff(speedFrozen.index, speedFrozen.tag);
            speedFrozen = null;
        }
    }
    void CleanUpEff()
    {
        if (iceBoxEff != null)
        {
            UnityEngine.GameObject.Destroy(iceBoxEff);
            iceBoxEff = null;
        }
    }
    void CleanUpEffAndObj()
    {
        if (iceBoxObj != null)
        {
            UnityEngine.GameObject.Destroy(iceBoxObj);
            iceBoxObj = null;
        }
        CleanUpEff();
    }
    public override void CleanUpHook()
    {
        CleanUpEffAndObj();
        CleanUpBuf();
    }
}
