/*
 * Shared lifecycle for the concrete skills. OnInit spawns an optional preparation effect on the
 * target, and OnTrigger turns animation stages into a one-shot TriggerHook plus TriggerHookEnd.
 * OnEvent forwards events to OnEventHook for all but Anim skills. OnDeath and sub-avatar
 * deactivation both run a single CleanUp that calls CleanUpHook and unregisters. When swapping is
 * allowed, OnSwap moves the same instance to a new owner key instead of ending it, and the
 * hasInit, hasApply and hasDead flags keep each stage from running twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class NewSkillGeneral : NewSkillBase
{
    protected bool m_canSwap;
    protected NewSkillTriggerType skillTriggerType;
    protected bool hasInit = false;
    protected bool hasDead = false;
    protected bool hasApply = false;

    //临时通用
    public GameObject initEFF;

    public NewSkillGeneral()
    {}

    protected virtual bool triggerAnimOnInit
    {
        get
        {
            return true;
        }
    }

    public bool canSwap
    {
        get { return m_canSwap; }
    }

    protected virtual void OnPreSwap()
    {
    }

    protected virtual void OnPostSwap()
    {
    }

    /// <summary>
    /// Unregisters before the identity fields change and re-registers after, so removal and
    /// addition each use the matching key. Returning true stops the base class from deactivating
    /// the skill.
    /// </summary>
    protected override bool OnSwap(long ownerId, string subAvatarNM, int instanceId)
    {
        if (canSwap == false)
        {
            return false;
        }

        //先做自己的清理
        OnPreSwap();
        NewSkillManager.GetInst().DelNewSkill(this);

        //重新挂在新的角色上
        this.ownerId = ownerId;
        this.subAvatarNM = subAvatarNM;
        this.instanceId = instanceId;

        NewSkillManager.GetInst().AddNewSkill(this);

        OnPostSwap();
        return true;
    }

    protected virtual NewSkillGeneralData data
    {
        get { return null; }
    }

    public override void OnInit()
    {
        if (this.hasInit == true)
        {
            return;
        }
        this.hasInit = true;

        // data is read only when the target exists; a null or empty prepareEffName skips the
        // effect entirely.
        if (this.target != null && !String.IsNullOrEmpty(data.prepareEffName))
        {
            this.initEFF = CommonParam.GetInst().GenEff(data.prepareEffName, this.target.transform, true);
            if (triggerAnimOnInit)
            {
                target.GetComponent<AvatarAnimCtrl>().RecvSkillEvent();
            }
            this.initEFF.transform.parent = this.target.transform;
        }
    }

    public override void OnTrigger(AnimStage stage  = AnimStage.apply)
    {
        // Trigger and Passive skills don't react to animation stages; the cast skills (Anim, AnimAndTrigger, TouchMonster, TouchPlayer) do.
        if (skillTriggerType == NewSkillTriggerType.Trigger || skillTriggerType == NewSkillTriggerType.Passive)
        {
            return;
        }

        // The end stage is handled before the hasApply guard, so TriggerHookEnd runs on every end
        // stage, even after apply.
        if (stage == AnimStage.end)
        {
            TriggerHookEnd();
            return;
        }

        if (this.hasApply == true)
        {
            return;
        }
        this.hasApply = true;

        //initEFF clean up
        if (this.initEFF != null)
        {
            GameObject.Destroy(this.initEFF);
            this.initEFF = null;
        }

        // Any stage other than apply or end still uses up the one-shot flag and removes initEFF
        // without calling TriggerHook.
        if (stage == AnimStage.apply)
        {
            TriggerHook();
        }
    }

    public virtual void TriggerHook()
    {
    }

    public virtual void TriggerHookEnd()
    { }

    public override void OnStay()
    {
        //checkInitEFF
        if (this.hasInit == true)
        {
            if (this.initEFF != null)
            {
                // An initEFF with no ParticleSystem is never removed here; it waits for the
                // trigger or cleanup.
                if (this.initEFF.GetComponent<ParticleSystem>() != null)
                {
                    if (this.initEFF.GetComponent<ParticleSystem>().isEmitting == false)
                    {
                        GameObject.DestroyImmediate(this.initEFF);
                        this.initEFF = null;
                    }
                }
            }
        }
    }

    //swap是不会调用该回调函数--实验性质引入
    public override void OnEvent(eventTp etp, List<object> paramAction, object paramPred)
    {
        // All but Anim skills receive events (Spell, AttackInput, OnMapTrigger...).
        if (skillTriggerType == NewSkillTriggerType.Anim)
        {
            return;
        }

        OnEventHook(etp, paramAction, paramPred);
    }

    //交由子类实现
    public virtual void OnEventHook(eventTp etp, List<object> paramAction, object paramPred)
    { }

    public override void OnSubAvatarDeactive()
    {
        CleanUp();
    }

    public override void OnDeath()
    {
        CleanUp();
    }

    protected void CleanUp()
    {
        // OnDeath and OnSubAvatarDeactive both end here, so repeated calls clean up and unregister
        // only once.
        if (this.hasDead == true)
        {
            return;
        }
        this.hasDead = true;

        if (this.initEFF != null)
        {
            GameObject.DestroyImmediate(this.initEFF);
            this.initEFF = null;
        }

        CleanUpHook();

        NewSkillManager.GetInst().DelNewSkill(this);

    }

    //交由子类实现
    public virtual void CleanUpHook()
    {}
}
