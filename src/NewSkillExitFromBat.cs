/*
 * Skill that ends a transformed state exitTime seconds after it is constructed. OnStay waits for
 * that deadline, clears it so the exit runs once, destroys initEFF, and switches the owner back to
 * CharacterSystem's lastSwapOutAvatarName, or calls ExitSpecailAvatar when that name is null or
 * empty.
 */
using UnityEngine;
using System;

public class NewSkillExitFromBat : NewSkillGeneral
{
    public NewSkillExitFromBatData m_data;
    public GameObject applyEFF;
    public float? exitTime;
    public NewSkillExitFromBat(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp,bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillExitFromBatData;

        this.OnInit();

        // Set after OnInit from the data, so aData must be a NewSkillExitFromBatData. E.g. built
        // at 50.0 with exitTime 10, the exit happens on the first OnStay after 60.0.
        exitTime = Time.realtimeSinceStartup + m_data.exitTime;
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
    public override void OnStay()
    {
        base.OnStay();
        if (exitTime != null)
        {
            if (Time.realtimeSinceStartup>exitTime)
            {
                // Cleared first so the exit runs only once, even though OnStay keeps being called.
                exitTime = null;
                if (initEFF != null)
                {
                    GameObject.Destroy(initEFF);
                    initEFF = null;
                }
                if (owner != null)
                {
                    var lastName = owner.GetComponent<CharacterSystem>().lastSwapOutAvatarName;
                    if (!string.IsNullOrEmpty(lastName))
                    {
                        owner.GetComponent<CharacterSystem>().TryChangeAvatar(lastName, false);
                    }
                    else
                    {
                        owner.GetComponent<CharacterSystem>().ExitSpecailAvatar();
                    }
                }
            }
        }
    }
}
