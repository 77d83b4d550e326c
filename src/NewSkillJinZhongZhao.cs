/*
 * Skill that, when an OnMapTrigger event arrives, spawns an effect parented to the target and
 * registers a jingZhongZhao bool buff for lastingTime seconds. hasApply makes the event act only
 * once. OnStay deletes the buff and effect after validTime and then calls CleanUp, with
 * hasResetInvincible marking that the buff was removed. Around an avatar swap, OnPreSwap deletes
 * the buff and sets reGenBuf, and OnPostSwap re-parents the effect and registers a fresh buff.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NewSkillJinZhongZhao : NewSkillGeneral
{
    public NewSkillJinZhongZhaoData m_data;
    public GameObject applyEFF;
    public float? validTime;
    protected bool hasResetInvincible;

    public BuffGeneral<bool> bv;
    public bool reGenBuf;
    public NewSkillJinZhongZhao(Int64 aOwnerId, string aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        m_canSwap = canSwap;
        this.skillTriggerType = tp;
        this.CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);

        this.m_data = aData as NewSkillJinZhongZhaoData;

        this.OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get
        {
            return this.m_data;
        }
    }

    /// <summary>
    /// Nothing happens when no buff is active; otherwise reGenBuf tells OnPostSwap to register a
    /// replacement with the same target tag.
    /// </summary>
    protected override void OnPreSwap()
    {
        if (bv != null)
        {
            BuffMgr.GetInst().DelBuff(bv.index, bv.tag);
            bv = null;

            reGenBuf = true;
        }
    }

    protected override void OnPostSwap()
    {
        // Re-parents the effect to target as it stands after the swap.
        if (applyEFF != null && target != null)
            applyEFF.transform.parent = target.transform;
        if (reGenBuf)
        {
            reGenBuf = false;
            bv = new BuffGeneral<bool>();
            bv.val = true;
            bv.instanceTagPre = tag;
            bv.targetTag = BuffTargetDesc.jingZhongZhao;
            BuffMgr.GetInst().AddNewBuff(bv);
        }
    }

    public override void OnStay()
    {
        base.OnStay();
        if (hasApply)
        {
            if (validTime!=null)
            {
                // hasResetInvincible becomes true only when a buff was actually deleted, which
                // stops this block from running again.
                if (validTime != null &&
                    Time.realtimeSinceStartup > validTime &&
                    owner != null &&
                    !hasResetInvincible)
                {
                    if (bv != null)
                    {
                        BuffMgr.GetInst().DelBuff(bv.index, bv.tag);
                        bv = null;
                        hasResetInvincible = true;
                    }
                    if (applyEFF != null)
                    {
                        GameObject.DestroyImmediate(applyEFF);
                        applyEFF = null;
                    }
                }
            }
        }

        // Once the buff has been removed, each later OnStay calls CleanUp.
        if (hasResetInvincible)
        {
            CleanUp();
        }
    }
    #region override
    public override void OnEventHook(NewSkillBase.eventTp etp, List<object> paramAction,System.Object paramPred)
    {
        // Only OnMapTrigger starts the skill, and only the first one, because hasApply is set
        // before TriggerHook runs.
        if (etp != NewSkillBase.eventTp.OnMapTrigger)
        {
            return;
        }

        if (hasApply)
        {
            return;
        }
        hasApply = true;

        if (initEFF != null)
        {
            GameObject.Destroy(initEFF);
            initEFF = null;
        }

        TriggerHook();
    }
    public override void TriggerHook()
    {
        if (target != null)
        {
            applyEFF = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, target.transform, true);
            applyEFF.transform.parent = target.transform;

            // The effect is spawned even without an owner, but validTime and the buff need one.
            if (owner != null)
            {
                
                // E.g. triggered at 30.0 with lastingTime 0.5, the buff is deleted on the first
                // OnStay after 30.5.
                validTime = Time.realtimeSinceStartup + m_data.lastingTime;

				bv = new BuffGeneral<bool>();
				bv.val = true;
				bv.instanceTagPre = tag;
				bv.targetTag = BuffTargetDesc.jingZhongZhao;
				BuffMgr.GetInst().AddNewBuff(bv);
            }
        }
    }
    public override void CleanUpHook()
    {
        if (applyEFF != null)
        {
            UnityEngine.GameObject.Destroy(applyEFF);
			applyEFF = null;
        }

		// Removes the buff only if the skill applied and OnStay hasn't already done so; setting
		// the flag keeps OnStay from deleting it twice.
		if (owner != null && !hasResetInvincible && hasApply)
		{
			if (bv != null)
			{
				BuffMgr.GetInst().DelBuff(bv.index, bv.tag);
				bv = null;
			}
			hasResetInvincible = true;
		}

    }
    #endregion

}
