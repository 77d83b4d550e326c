/*
 * Base component for a sub-avatar that a character can change into, implementing AvatarSwapInf.
 * Swap-in records the owning CharacterSystem, plays the change effect, increments instanceId,
 * registers the entity and moves the inventory onto this avatar's anchors and weapons. For a
 * CharacterSystemAvatar it also remaps the animation clips and binds the animation callbacks to
 * this object's handlers, and then it informs the skill manager and optionally casts a skill.
 * Swap-out undoes the registration, unbinds the callbacks, restores the inventory and clears
 * damage stats. cs is set only by swap-in, so every handler relies on a prior swap-in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SubAvatarManager : MonoBehaviour, AvatarSwapInf
{
	public AvatarAnimCtrl avatarAnimCtrl;
	
	/// <summary>
	/// Passed with archors to SwapIntoSpecialAvatar on every swap-in.
	/// </summary>
	public List<int> weaponIdx = new List<int>();

	public GameObject[] archors = new GameObject[0];
	protected CharacterSystem cs;
	
	/// <summary>
	/// Handed to OnSwapInSpecialAvatar on every swap-in; this class does not treat negative values
	/// specially.
	/// </summary>
	public int skillId;
	
	/// <summary>
	/// Incremented on every swap-in, so skills from different swap-ins get different tags; the
	/// first swap-in uses 1.
	/// </summary>
	public int instanceId = 0;
	
	public PrimaryWeaponType dftPW;

    public float attackDamage = 30f;
    public float attackAngle = 90f;
    /// <summary>
    /// Written to the animator's AttackMulFactor float on swap-in, but only when the animator is
    /// already initialized.
    /// </summary>
    public float attackSpeed = 0;
    
    public int moveRank;
	
    /// <summary>
    /// Reset to false on every swap-in.
    /// </summary>
    public bool hasDeactiveNotify = false;
    
    public bool bNearAttack = false;
    
    public string skillName2CastOnSwapIn = String.Empty;
    
    public string attackEffName = String.Empty;
	
    public virtual bool bAvatarDamageable { get { return true; } }
    
    public virtual bool bAvatarAttackable { get { return true; } }
    
    /// <summary>
    /// Called by the Death clip's OnRemoveCharacter event, which reaches this script on the Animator's
    /// object, so swap-in wires no callback for it. It plays the death effect and then removes the character.
    /// </summary>
    public void OnRemoveCharacter()
    {
        CharacterDie die = cs.GetComponent<CharacterDie>();
        
        if(cs)
        {
		    die.OnDead();	// 增加死亡特效
        }

        CharacterStatus status = cs.GetComponent<CharacterStatus>();

        status.RemoveCharacter();           // 这个逻辑写的我都不知道他是干什么的了...
    }
    
    public void OnHideBubbleSphere()
    {
        Debug.Log("Hide Bubble..." + gameObject.name);
        // Transform.Find with a plain name searches only the character's direct children.
        var t = cs.transform.Find("BubbleSphere");
        
        if (t)
        {
            t.gameObject.SetActive(false);
        }
    }
    
    public void OnAttackStart(Vector3 pos, Quaternion rot)
    {
        // The effect is spawned under this transform and set to expire attackAvatarEffTime seconds
        // from now on the realtime clock.
        if (!String.IsNullOrEmpty(attackEffName))
        {
            GameObject goEff = SingletonBehaviour<CommonParam>.GetInst().GenEff(attackEffName ,transform);
            
            AutoDeath ar = goEff.AddComponent<AutoDeath>();
            
            ar.expireTime = Time.realtimeSinceStartup + SingletonBehaviour<CommonParam>.GetInst().attackAvatarEffTime;
        }
        CharacterSystemAvatar cscsa = cs as CharacterSystemAvatar;
     
        if (cscsa == null)
        {
            return;
        }
	}
    
	public void OnAttack()
	{
		CharacterSystemAvatar cscsa = cs as CharacterSystemAvatar;
     
        if (cscsa == null)
        {
            return;
        }
        
        // The apply stage calls DoAttack, while the end stage calls StartDamage.
        cs.gameObject.GetComponent<CharacterAttack>().DoAttack();
	}
	
	public void OnAttackEnd()
	{
		CharacterSystemAvatar cscsa = cs as CharacterSystemAvatar;
     
        if (cscsa == null)
        {
            return;
        }
        
        cs.gameObject.GetComponent<CharacterAttack>().StartDamage();
	}
	
	public void OnSkillApply()
	{
		NotifySubAvatarApply();
		
	}
	
	public void OnSkillEnd()
	{
		NotifySubAvatarAnimEnd();
		
	}
	
	public void NotifySubAvatarApply()
	{
	    // The tag is the character's instance id, this object's name and instanceId concatenated;
	    // for example, 1234, "Bat" and 2 give "1234Bat2".
	    List<NewSkillBase> nsbList = SingletonBehaviour<NewSkillManager>.GetInst().GetSkillBaseByTag(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name + instanceId);
		foreach (var nsb in nsbList)
		{
		    nsb.OnTrigger(AnimStage.apply);
		}
		
	}
	
	public void NotifySubAvatarAnimEnd()
	{
	    List<NewSkillBase> nsbList = SingletonBehaviour<NewSkillManager>.GetInst().GetSkillBaseByTag(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name + instanceId);
		foreach (var nsb in nsbList)
		{
		    nsb.OnTrigger(AnimStage.end);
		}
		
	}
	
	public void NotifySubAvatarActive()
	{
	    List<NewSkillBase> nsbList = SingletonBehaviour<NewSkillManager>.GetInst().GetSkillBaseByTag(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name + instanceId);
		foreach (var nsb in nsbList)
		{
		    nsb.OnSubAvatarActive();
		}
		
	}
    // AvatarSwapInf，实现了一套自定义的逻辑，直接写在代码里即可
	public virtual void OnAvatarSwapIn(GameObject go)
	{
		// The animator float is skipped while the animator is not initialized.
		if (avatarAnimCtrl.animator.isInitialized)
        {
            avatarAnimCtrl.animator.SetFloat("AttackMulFactor", attackSpeed);
        }
        
        // cs must be set first, because every step below reads it.
        cs = go.GetComponent<CharacterSystem>();
		
		AutoDeath actD = SingletonBehaviour<CommonParam>.GetInst().GenEff("变身通用", transform).AddComponent<AutoDeath>();
        
        actD.expireTime = Time.realtimeSinceStartup + SingletonBehaviour<CommonParam>.GetInst().changeAvatarEffTime;
		
		// The counter goes up before GenerateSkill, so the new skill and the Notify methods use
		// the same instanceId.
		instanceId++;
		
		hasDeactiveNotify = false;
		
		Singleton<EntityManager>.GetInst().AddEntity(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name, this.gameObject);
		
		CharacterInventory ci = cs.GetComponent<CharacterInventory>();
		ci.SwapIntoSpecialAvatar(archors, weaponIdx);
		
		
		
		CharacterSystemAvatar csa = (cs as CharacterSystemAvatar);
    
		if (csa != null)
		{
			// Clip remapping and callback binding happen only for a CharacterSystemAvatar; for any
			// other CharacterSystem the callbacks keep whatever was bound before.
			CharacterSystemAvatar.ChangeAnimClipImpl(avatarAnimCtrl, csa.GetAnimMaps(), dftPW);
		   
			avatarAnimCtrl.onAttackStart = OnAttackStart;
			avatarAnimCtrl.onAttackApply = OnAttack;
			avatarAnimCtrl.onAttackEnd = OnAttackEnd;
			
			avatarAnimCtrl.onSkillApply = OnSkillApply;
			
			avatarAnimCtrl.onSkillEnd = OnSkillEnd;
		}

        
		cs.GetComponent<CharacterSkillManager>().OnSwapInSpecialAvatar(skillId);
		
		if(!String.IsNullOrEmpty(skillName2CastOnSwapIn) )
		{
		    SingletonBehaviour<NewSkillManager>.GetInst().GenerateSkill(skillName2CastOnSwapIn, cs.gameObject.GetInstanceID(), this.gameObject.name, instanceId);
		}

	}
	
	public virtual void OnAvatarSwapOut(GameObject go)
	{
		// Uses the same key that swap-in registered.
		Singleton<EntityManager>.GetInst().DelEntity(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name);
		
		avatarAnimCtrl.CompensateAnimPipeline();
		avatarAnimCtrl.onAttackStart = null;
		avatarAnimCtrl.onAttackApply = null;
		avatarAnimCtrl.onAttackEnd = null;
		
		avatarAnimCtrl.onSkillApply = null;
		
		// onHideBubbleSphere and onRemoveCharacter are cleared too, although swap-in does not set
		// them.
		avatarAnimCtrl.onHideBubbleSphere = null;
		
		avatarAnimCtrl.onRemoveCharacter = null;
		
		avatarAnimCtrl.onSkillEnd = null;
        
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
