/*
 * Passive skill that, on every triggerNum-th attack, heals the owner by a fraction of max HP and
 * places a timed effect on each object hit. OnEventHook reads AttackInput events whose first
 * parameter is the attack count and whose second is the list of hit objects. TriggerEff records an
 * expiry, and OnStay clears the tracking fields once it passes, while AutoDeath on each effect
 * destroys the effect objects themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewSkillAttackAbsorbHpPassive : NewSkillGeneral
{
    public NewSkillAttackAbsorbHpPassiveData m_data;
    public List<GameObject> applyEFFs;
    public float? expireTime;
    public BuffFloat bv;

    /// <summary>
    /// m_data is assigned before OnInit, so the data property already returns it while OnInit runs.
    /// </summary>
    public NewSkillAttackAbsorbHpPassive(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillAttackAbsorbHpPassiveData;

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
            List<GameObject> refObj = paramAction[1] as List<GameObject>;
            // E.g. with triggerNum 3 the heal fires at counts 3, 6, 9 (and 0). A triggerNum of 0
            // would throw on the % operation.
            if (attackNum % m_data.triggerNum == 0 && target != null&&owner!=null)
            {
                // E.g. HPmax 1000 and radio 0.5 give a heal of 500; RoundToInt rounds any
                // fractional product.
                var heal= Mathf.RoundToInt(owner.GetComponent<CharacterStatus>().HPmax * m_data.radio);
                owner.GetComponent<CharacterStatus>().AddHP(heal);
                TriggerEff(refObj);
            }
        }
    }
    public override void OnStay()
    {
        base.OnStay();
        if (expireTime != null)
            if (expireTime < Time.realtimeSinceStartup)
            {
                CleanUpEff();
            }
    }
    void TriggerEff(List<GameObject> refObj)
    {
        // refObj is iterated without a null check, so the event must pass a List<GameObject> as
        // its second parameter.
        CleanUpEff();

        applyEFFs = new List<GameObject>();
        foreach (var hitObject in refObj)
        {
            var eff = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, hitObject.transform, true);
            AutoDeath ad = eff.AddComponent<AutoDeath>();
            ad.expireTime = Time.realtimeSinceStartup + m_data.interval;

            applyEFFs.Add(eff);
        }

        expireTime = Time.realtimeSinceStartup + m_data.interval;
    }
    /// <summary>
    /// Only drops the references and the expiry; the effect objects are destroyed by their own
    /// AutoDeath components. Does nothing when applyEFFs is already null.
    /// </summary>
    void CleanUpEff()
    {
        if (applyEFFs != null)
        {
            expireTime = null;
            applyEFFs = null;
        }
    }
    public override void CleanUpHook()
    {
        CleanUpEff();
    }
}
