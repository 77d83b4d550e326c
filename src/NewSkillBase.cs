/*
 * Base of the skill objects, each keyed by owner ID, sub-avatar name and instance ID. On
 * construction a skill registers with NewSkillManager and kills any older skill of the same
 * runtime type and subTag under the same key. Owner and target lookups go through EntityManager,
 * using string keys built from those fields. Subclasses override the virtual callbacks; here only
 * OnDeath does work, unregistering the skill. OnSubAvatarDeactiveOrChange tries a swap before
 * falling back to deactivation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class NewSkillBase
{
    public enum eventTp
    {
        AttackEndV1,

        EnemyOnDeath,//于 EnemyOnDeath control 中驱动

        //于TriggerControl中驱动
        OnMapTrigger,
        AttackInput,

        //sendMsg
        Spell,

        //sendMsg
        CandySpeed,
    };

    public String subTag;
    public long ownerId;//主角色ID
    public String subAvatarNM;//嵌套角色名
    public int instanceId;//实例化ID --- skillgameobject 的标识
    public SkillData skData;//实际技能信息 技能ID 触发类型 数值走势等
    public SkillLevel levelData;//当前等级参数

    protected NewSkillBase()
    { }

    //short path
    public NewSkillBase(long aOwnerId, String aSubAvatarNM, int aInstanceId, ScriptableObject aData)
    {
        CTImpl(aOwnerId, aSubAvatarNM, aInstanceId);
        OnInit();
    }

    public string tag
    {
        // Plain string concatenation, e.g. owner 12, sub-avatar "ab" and instance 3 give "12ab3";
        // CTImpl groups skills by this key.
        get { return this.ownerId + this.subAvatarNM + this.instanceId; }
    }

    public bool bSubAvatarExist
    {
        get { return !String.IsNullOrEmpty(subAvatarNM); }
    }

    /// <summary>
    /// Looks up owner ID plus sub-avatar name, so with an empty sub-avatar name it resolves the
    /// same key as owner; it falls back to owner when nothing is registered.
    /// </summary>
    public GameObject target
    {
        get
        {
            GameObject goRet = Singleton<EntityManager>.GetInst().GetEntity(this.ownerId + this.subAvatarNM);
            if (goRet == null)
            {
                return this.owner;
            }
            return goRet;
        }
    }
    public GameObject owner
    {
        get
        {
            return Singleton<EntityManager>.GetInst().GetEntity(this.ownerId + "");
        }
    }

    /// <summary>
    /// subTag must already be set when this runs, because the replacement check compares it. Only
    /// other skills of the same concrete type and subTag under this tag are killed; this instance
    /// is skipped.
    /// </summary>
    protected void CTImpl(long aOwnerId, string aSubAvatarNM, int aInstanceId)
    {
        this.subAvatarNM = aSubAvatarNM;
        this.ownerId = aOwnerId;
        this.instanceId = aInstanceId;

        NewSkillManager.GetInst().AddNewSkill(this);

        //检测是否派生自己
        List<NewSkillBase> listSameTag = NewSkillManager.GetInst().GetSkillBaseByTag(tag);
        foreach (var newSkillBase in listSameTag)
        {
            if (this == newSkillBase)
            {
                continue;
            }

            if (newSkillBase.subTag == subTag && this.GetType() == newSkillBase.GetType())
            {
                newSkillBase.OnDeath();
            }
        }
    }

    //这是一种保底的机制 这里的debug是 嵌套丢失/死亡队伍耗尽至终结角色 
    public virtual void OnSubAvatarDeactiveOrChange(long ownerId, string subAvatarNM, int instanceId)
    {
        if (!OnSwap(ownerId, subAvatarNM, instanceId))
        {
            OnSubAvatarDeactive();    
        }
    }

    //any subclass need support swap should override it
    protected virtual bool OnSwap(long ownerId, string subAvatarNM, int instanceId)
    {
        return false;
    }

    public virtual void OnInit()
    { }

    public virtual void OnTrigger(AnimStage stage = AnimStage.apply)
    { }

    public virtual void OnStay()
    { }

    public virtual void OnEvent(eventTp etp, List<object> paramAction = null, object paramPred = null)
    { }

    public virtual void OnEnd()
    { }
    public virtual void OnSubAvatarDeactive()
    { }
    public virtual void OnSubAvatarActive()
    { }
    public virtual void OnDeath()
    {
        NewSkillManager.GetInst().DelNewSkill(this);
    }
}
