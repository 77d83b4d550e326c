/*
 * Sub-avatar manager for a form that can neither be damaged nor attack. Swap-in registers the
 * entity, moves the inventory onto this avatar, tells the skill manager whether a skill comes with
 * the form and casts the optional swap-in skill. Swap-out removes the entity, restores the
 * inventory and clears damage stats. Unlike the base class, it binds no animation callbacks, plays
 * no change effect and does not reset hasDeactiveNotify.
 */
using System;
using UnityEngine;

/**
 * 蝙蝠使魔子变身的AvatarManager
 */
public class BatSubAvatarManager : SubAvatarManager
{
	public override bool bAvatarDamageable { get { return false; } } // 因为需要删除，所以这里设置为不可受伤
    public override bool bAvatarAttackable { get { return false; } } // 不能攻击

	public override void OnAvatarSwapIn(GameObject go)
	{
        cs = go.GetComponent<CharacterSystemAvatar>();
		
        // The counter goes up before the skill is generated, so the skill receives the same
        // instanceId that the base class's Notify methods build their tag from.
        instanceId++;
		
		// The key is the character's instance id followed by this object's name; swap-out deletes
		// the entity under the same key.
		Singleton<EntityManager>.GetInst().AddEntity(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name, this.gameObject);
		
		CharacterInventory ci = cs.GetComponent<CharacterInventory>();
		
		
		ci.SwapIntoSpecialAvatar(archors, weaponIdx);

        // 通知主角，变身技能发动时，应该做什么，比如：光武有个吸血技能，变成模型A时是射线，变成模型B时是爆炸波，哪来的都可以
        
		if (skillId < 0)
        {
            cs.GetComponent<CharacterSkillManager>().OnSwapInSpecialAvatarWithNoSkill();   
		}
        else
        {
            cs.GetComponent<CharacterSkillManager>().OnSwapInSpecialAvatar(skillId);   
        }
        
		if ( !String.IsNullOrEmpty(skillName2CastOnSwapIn))
		{
			SingletonBehaviour<NewSkillManager>.GetInst().GenerateSkill(skillName2CastOnSwapIn, cs.gameObject.GetInstanceID(), this.gameObject.name, instanceId);
		}

	}
	
	public override void OnAvatarSwapOut(GameObject go)
	{
		Singleton<EntityManager>.GetInst().DelEntity(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name);
		
		CharacterInventory ci = cs.GetComponent<CharacterInventory>();
		ci.SwapOutSpecialAvatar(true);
		
        cs.GetComponent<CharacterAttack>().CleanDamageStat();
	}
	
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
