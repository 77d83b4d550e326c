/*
 * Healing skill. When the cast animation applies, it attaches a timed effect to the target and
 * restores a fraction of the owner's maximum HP. OnStay removes the effect once its time has
 * passed, and cleanup removes it early.
 */
using System;
using UnityEngine;

public class NewSkillCureWave : NewSkillGeneral
{
    public NewSkillCureWaveData m_data;
    public float? expireTime;
    public GameObject applyEFF;

    public NewSkillCureWave(long aOwnerId, String aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        this.m_canSwap = canSwap;
        this.skillTriggerType = tp;

        CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
        // m_data is set after CTImpl but before OnInit, which reads the prepare effect name
        // through the data property.
        m_data = aData as NewSkillCureWaveData;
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
            if (applyEFF != null)
            {
                if (expireTime != null)
                {
                    // realtimeSinceStartup ignores time scale, so the effect lasts lastingTime
                    // real seconds.
                    if (Time.realtimeSinceStartup > expireTime)
                    {
                        GameObject.DestroyImmediate(this.applyEFF);
                        this.applyEFF = null;
                        this.expireTime = null;
                    }
                }
            }
        }
    }

    public override void TriggerHook()
    {
        if (target != null)
        {
            if (applyEFF != null)
            {
                GameObject.Destroy(applyEFF);
            }

            //effect
            applyEFF = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, this.target.transform, true);

            expireTime = Time.realtimeSinceStartup + m_data.lastingTime;

            if (owner != null)
            {
                // Example: HPmax 200 and radio 0.5 heal 100. The heal goes to the owner even when
                // the effect sits on a sub-avatar target.
                int amountDt = Mathf.RoundToInt(owner.GetComponent<CharacterStatus>().HPmax * m_data.radio);
                owner.GetComponent<CharacterStatus>().AddHP(amountDt);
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
    }
}
