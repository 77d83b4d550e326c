/*
 * Skill that attaches a FireArmor damage aura to the target for lastTime seconds, copying damage,
 * interval, range and hit-effect settings from its data and excluding the owner's object.
 * TriggerHook replaces any existing aura; OnStay destroys it once cleanTime passes, and
 * CleanUpHook destroys it at once.
 */
using UnityEngine;
using System;


public class NewSkillFireArmor : NewSkillGeneral
{
    public NewSkillFireArmorData m_data;
    public GameObject fireArmor;
    public float? cleanTime;

    public NewSkillFireArmor(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillFireArmorData;

        this.OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get
        {
            return this.m_data;
        }
    }

    public override void OnStay()
    {
        base.OnStay();

        if (cleanTime != null)
            if (Time.realtimeSinceStartup > cleanTime)
            {
                cleanTime = null;
                CleanUpFireArmor();
            }
    }

    public override void TriggerHook()
    {
        if (target != null && owner != null)
        {
            CleanUpFireArmor();

            fireArmor = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, target.transform,true);
            var fireArmorScript = fireArmor.AddComponent<FireArmor>();
            // FireArmor skips colliders whose root object has the same name as this owner object.
            fireArmorScript.excludeGo = owner.gameObject;
            fireArmorScript.damage = m_data.damage;
            fireArmorScript.interval = m_data.interval;
            fireArmorScript.effPrefabNM = m_data.beHitEffPrefabName;
            fireArmorScript.damageRange = m_data.range;
            fireArmorScript.beHitEffLasting = m_data.beHitEffLasting;

            // E.g. triggered at 20.0 with lastTime 25, the aura is destroyed on the first OnStay
            // after 45.0.
            cleanTime = Time.realtimeSinceStartup + m_data.lastTime;
        }
    }

    public void CleanUpFireArmor()
    {
        if (fireArmor != null)
        {
            // DestroyImmediate removes the old aura within this call, so the one TriggerHook
            // creates next never coexists with it.
            UnityEngine.GameObject.DestroyImmediate(fireArmor);
            fireArmor = null;
        }
    }

    public override void CleanUpHook()
    {
        CleanUpFireArmor();
    }

}
