/*
 * Skill that, when triggered on a target, spawns an appearance effect that AutoDeath removes after
 * lastingTime, and triggerTime seconds later asks the owner's CharacterSystem to change to the
 * "bianfu" avatar. TriggerHook sets applyTime, and OnStay checks it only while hasApply is true.
 * OnStay clears applyTime before switching, so each trigger requests the change once.
 */
using UnityEngine;
using System;

public class NewSkillChangeIntoBat : NewSkillGeneral
{
    public NewSkillChangeIntoBatData m_data;
    public GameObject applyEFF;
    public float? applyTime;
    public NewSkillChangeIntoBat(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillChangeIntoBatData;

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
            return true;
        }
    }
    public override void OnStay()
    {
        base.OnStay();
        if (hasApply)
        {
            if (applyTime != null)
            {
                if (applyTime!=null&&Time.realtimeSinceStartup > applyTime)
                {
                    // Cleared before the avatar change so later OnStay calls don't request it
                    // again.
                    applyTime = null;
                    if (owner != null)
                    {
						var sys = owner.GetComponent<CharacterSystem>();
						sys.TryChangeAvatar("bianfu",false);
                    }
                }
            }
        }
    }
    public override void TriggerHook()
    {
        if (target != null)
        {
            // Only one effect is kept: a retrigger destroys the previous one before spawning.
            if (applyEFF != null)
            {
                UnityEngine.GameObject.Destroy(applyEFF);
            }
            applyEFF = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, target.transform, true);
            
            applyEFF.AddComponent<AutoDeath>().expireTime = Time.realtimeSinceStartup + m_data.lastingTime;
            // E.g. a trigger at 100.0 with triggerTime 0.5 changes the avatar on the first OnStay
            // after 100.5, while with lastingTime 3 the effect lasts until 103.0.
            applyTime = Time.realtimeSinceStartup + m_data.triggerTime;
        }
    }
}
