/*
 * Passive skill that registers an attack buff of size radio one attack before every triggerNum-th
 * attack and deletes it on that attack, also spawning timed effects on the hit objects.
 * PrepareBuffer adds a BuffFloat to BuffMgr when attackNum % triggerNum equals triggerNum - 1, and
 * the next qualifying AttackInput deletes it before calling TriggerEff. OnStay clears the effect
 * tracking after interval seconds, and CleanUpHook removes both the buff and the effect tracking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewSkillAttackMulPassive : NewSkillGeneral
{
    public NewSkillAttackMulPassiveData m_data;
    public List<GameObject> applyEFFs;
    public float? expireTime;
    public BuffFloat bv;

    public NewSkillAttackMulPassive(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillAttackMulPassiveData;

        this.OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get
        {
            return this.m_data;
        }
    }
    protected override bool triggerAnimOnInit
    {
        get
        {
            return false;
        }
    }

    public override void OnEventHook(NewSkillBase.eventTp etp, List<object> paramAction, System.Object paramPred)
    {
        if (etp == NewSkillBase.eventTp.AttackInput)
        {
            int attackNum = Convert.ToInt32(paramAction[0]);
            // E.g. with triggerNum 3, counts 2, 5 and 8 register the buff and counts 3, 6 and 9
            // delete it again.
            if (attackNum % m_data.triggerNum == (m_data.triggerNum - 1))
            {
                PrepareBuffer();
            }
            List<GameObject> refObj = paramAction[1] as List<GameObject>;
            // The buff is removed here, so it only exists between the count before the cycle and
            // the cycle count itself; with triggerNum 1 the buff just registered above stays.
            if (attackNum % m_data.triggerNum == 0 && target != null)
            {
                if (m_data.triggerNum > 1)
                    CleanUpBuf();
                // Runs only when target is non-null; otherwise the buff from the previous count
                // stays registered.
                TriggerEff(refObj);
            }
        }
    }
    public override void OnStay()
    {
        base.OnStay();
        if(expireTime!=null)
            if (expireTime < Time.realtimeSinceStartup)
            {
                CleanUpEff();
            }
    }
    public void PrepareBuffer()
    {
        // Clearing first keeps at most one BuffFloat from this skill in BuffMgr at a time.
        CleanUpBuf();
        CleanUpEff();

        bv = new BuffFloat();
        bv.val = m_data.radio;
        bv.instanceTagPre = tag;
        bv.targetTag = BuffTargetDesc.attackBuf;
        BuffMgr.GetInst().AddNewBuff(bv);
    }
    void TriggerEff(List<GameObject> refObj)
    {
        CleanUpEff();
        // A null or empty prefab name skips spawning but still sets the expiry, so OnStay's later
        // reset still happens.
        if (!string.IsNullOrEmpty(m_data.applyGameObjectName))
        {
            applyEFFs = new List<GameObject>();
            foreach (var hitObject in refObj)
            {
                var eff = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, hitObject.transform, true);
                AutoDeath ad = eff.AddComponent<AutoDeath>();
                ad.expireTime = Time.realtimeSinceStartup + m_data.interval;

                applyEFFs.Add(eff);
            }
        }
        expireTime = Time.realtimeSinceStartup + m_data.interval;
    }
    void CleanUpBuf()
    {
        if (bv != null)
        {
            // Deleted by the index and tag stored on bv; nulling bv makes a second call do
            // nothing.
            BuffMgr.GetInst().DelBuff(bv.index, bv.tag);
            bv = null;
        }

    }
    void CleanUpEff()
    {
        // Only drops references and the expiry; AutoDeath destroys the effect objects after
        // interval seconds.
        if (applyEFFs != null)
        {
            expireTime = null;
            applyEFFs = null;
        }
    }
    public override void CleanUpHook()
    {
        CleanUpEff();
        CleanUpBuf();
    }
}
