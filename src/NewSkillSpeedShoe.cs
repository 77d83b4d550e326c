/*
 * Timed speed-up skill. On apply it attaches an effect to the target and, if the owner exists,
 * adds a BuffInt32 speed buff with an expiry time. OnStay removes the buff and the effect once
 * that time passes, and cleanup removes them earlier. hasResetSpeedUp keeps the buff from being
 * removed twice.
 */
using System;
using UnityEngine;

public class NewSkillSpeedShoe : NewSkillGeneral
{
    public NewSkillSpeedShoeData m_data;
    public GameObject applyEFF;

    /// <summary>
    /// Real time after which OnStay removes the buff; null until TriggerHook runs with an owner.
    /// </summary>
    public float? validTime = null;

    protected bool hasResetSpeedUp = false;

    public BuffInt32 bv;

    public NewSkillSpeedShoe(long aOwnerId, String aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        this.m_canSwap = canSwap;
        this.skillTriggerType = tp;

        CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
        m_data = aData as NewSkillSpeedShoeData;
        OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get { return m_data; }
    }

    public override void OnStay()
    {
        base.OnStay();

        if (hasApply == true)
        {
            if (validTime != null)
            {
                // Example: lastingTime 0.5 and a trigger at t=100 remove the buff on the first
                // OnStay after t=100.5.
                if (Time.realtimeSinceStartup > validTime)
                {
                    if (owner != null)
                    {
                        if (hasResetSpeedUp == false)
                        {
                            // If bv is null, hasResetSpeedUp stays false, so this block, including
                            // the effect removal, runs again on later calls.
                            if (bv != null)
                            {
                                Singleton<BuffMgr>.GetInst().DelBuff(bv.index, bv.tag);
                                bv = null;

                                hasResetSpeedUp = true;
                            }

                            if (this.applyEFF != null)
                            {
                                GameObject.DestroyImmediate(this.applyEFF);
                                this.applyEFF = null;
                            }
                        }
                    }
                }
            }
        }
    }

    public override void TriggerHook()
    {
        if (this.target != null)
        {
            //effect
            applyEFF = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, this.target.transform, true);

            //属性变越--有待于易读性--当前只有speedup
            if (owner != null)
            {
                // With no owner, validTime stays null and the effect is removed only by cleanup.
                validTime = Time.realtimeSinceStartup + m_data.lastingTime;

                bv = new BuffInt32();
                bv.val = 4;
                bv.instanceTagPre = tag;
                bv.targetTag = BuffTargetDesc.speedShoe;

                Singleton<BuffMgr>.GetInst().AddNewBuff(bv);
            }
        }
    }

    public override void CleanUpHook()
    {
        //remove EFF
        if (this.applyEFF != null)
        {
            GameObject.DestroyImmediate(this.applyEFF);
            this.applyEFF = null;
        }

        //去除加速因子-后续调整---这里需要改进为 状态—持续RUN的时候 会添加属性  不应该去除属性
        if (owner != null)
        {
            // The buff exists only after apply, and the flag skips it if OnStay already removed
            // it.
            if (hasResetSpeedUp == false && this.hasApply == true)
            {
                if (bv != null)
                {
                    Singleton<BuffMgr>.GetInst().DelBuff(bv.index, bv.tag);
                    bv = null;
                }
                hasResetSpeedUp = true;
            }
        }
    }
}
