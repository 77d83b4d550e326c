/*
 * Runs a player-style avatar's animation, attack, skill and movement wiring on top of
 * CharacterSystem. Awake registers the object and its default child with EntityManager, then
 * RefershActiveAnimCtrl binds the animation controller's callbacks to methods here, so animation
 * events reach CharacterAttack, AIBlackBoard and the NewSkillManager skills. The controller in use
 * comes from the active sub-avatar when there is one, otherwise from the "player" child. Weapon
 * changes swap the attack clip through a new AnimatorOverrideController. Update derives
 * m_attackTime from the upper-body Attack state, and the moveDirection setter scales, turns and
 * moves the character through the motor.
 */
using System;
using UnityEngine;

/// <summary>
/// This implements character actions using CharacterMotor method. 
/// </summary>
[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(CharacterStatus))]
[RequireComponent(typeof(CharacterAttack))]
[RequireComponent(typeof(CharacterInventory))]
[RequireComponent(typeof(CharacterSkillManager))]
public class CharacterSystemAvatar : CharacterSystem
{
    /// <summary>
    /// Clip names that mark a base controller clip as the attack slot; GetAttackAnimIdx matches
    /// against these, and GetPrimaryWeaponTypeAttackName returns names from this list.
    /// </summary>
    public static string[] animAttackAllNames
        = new string[] { "ark1", "atk2", "atk_gun", "atk_bow" };

    /// <summary>
    /// Weapon type whose attack clip is restored when the avatar swaps back in.
    /// </summary>
    public PrimaryWeaponType dftPW = PrimaryWeaponType.GUN;
    
    /// <summary>
    /// Fetched in Awake after base.Awake, so OnAvatarSwapIn and OnChangeWeapon depend on Awake
    /// having run.
    /// </summary>
    private AttackAnimMaps animMaps = null;
    public AttackAnimMaps GetAnimMaps()
    {
        return animMaps;
    }
    
    public override void NotifyAvatarDeath()
    {
        // The flag makes the death sequence run once: items are restored, every skill registered
        // under this instance id gets OnDeath, then the death animation plays.
        if (hasDeathNotify)
            return;
        hasDeathNotify = true;

        characterInventory.SendMessage("OnRestoreItems");
        
        var curSkills = SingletonBehaviour<NewSkillManager>.GetInst().
            GetSkillBaseById(gameObject.GetInstanceID());
        foreach (var sb in curSkills)
        {
            sb.OnDeath();
        }
        
        var avatarAnim = activeAnimCtrl;
        if(avatarAnim != null)
            avatarAnim.PlayDeadAnim();
    }
    
    /// <summary>
    /// Paired counters: applies are counted only when the energy character is active, and
    /// DoAttackEnd starts damage once for each unmatched apply.
    /// </summary>
    private int attackApplyCmt = 0;
    private int attackEndCmt = 0;
    protected override void DoAttackApply()
    {
        if (m_energy.EnergyCharacter.gameObject.activeInHierarchy)
        {
            Debug.Log("att " + m_energy.gameObject.activeInHierarchy);
            gameObject.GetComponent<CharacterAttack>().DoAttack();
            attackApplyCmt++;
        }
    }
    protected override void DoAttackEnd()
    {
        // Example: after two applies and one end, this starts damage once more and leaves both
        // counters at 2; with no pending apply it does nothing.
        if (attackEndCmt < attackApplyCmt)
        {
            attackEndCmt++;
            gameObject.GetComponent<CharacterAttack>().StartDamage();
        }
    }
    /// <summary>
    /// 补偿动画管线
    /// </summary>
    protected void CompensateAnimPipeline()
    {
        // Only one pending end is settled per call, so with applies at 3 and ends at 1 the
        // counters become 3 and 2.
        if (attackEndCmt < attackApplyCmt)
        {
            DoAttackEnd();
        }
    }

    private AvatarAnimCtrl m_activeAnimCtrl = null;
    public AvatarAnimCtrl activeAnimCtrl
    {
        get 
        {
            // A sub-avatar's controller takes precedence; the stored one is used only when no
            // sub-avatar is active.
            if(activeSubAvatar != null)
                return activeSubAvatar.GetComponent<SubAvatarManager>().avatarAnimCtrl;
            return m_activeAnimCtrl;  
        }
    }
    public override bool bNearAttack
    {
        get 
        {
            if(activeSubAvatar != null)
                return activeSubAvatar.GetComponent<SubAvatarManager>().bNearAttack;
            return false;
        }
    }

    public override string defaultAvatarName { get { return "player"; } }

    public void OnSkillApply()
    {
        NotifySubAvatarApply();
    }

    public void OnSkillEnd()
    {
        Debug.Log("Skill Cast csa " + Time.realtimeSinceStartup);
        NotifySubAvatarAnimEnd();
    }

    /// <summary>
    /// 子skill动作起始点.
    /// </summary>
    public void NotifySubAvatarApply()
    {
        // The tag joins the instance id text, subAvatarNM and subAvatarInstanceId, so only skills
        // bound to the current sub-avatar instance receive the apply stage.
        var sbs = SingletonBehaviour<NewSkillManager>.GetInst().
                GetSkillBaseByTag(gameObject.GetInstanceID().ToString() + subAvatarNM + subAvatarInstanceId);
        foreach (var sb in sbs)
        {
            sb.OnTrigger(AnimStage.apply);
        }
    }

    public override void OnAvatarSwapIn(GameObject go)
    {
        // The default weapon's clip is put back on the controller that is active at call time, and
        // only afterwards are the callbacks rebound.
        ChangeAnimClipImpl(activeAnimCtrl, animMaps, dftPW);
        RefershActiveAnimCtrl();

        // The cached energy-up status picks whether the plain "player" child is re-enabled or the
        // energy-up form is restored.
        if (!bCacheEnergyUpStatus)
        {
            var dftPlayerAvatar = CharacterSystem.FindChild(gameObject, "player");
            if (dftPlayerAvatar != null)
                dftPlayerAvatar.SetActive(true);
        }
        else
        {
            m_energy.ChangeBackToEnergyUp();
        }
        gameObject.GetComponent<CharacterSkillManager>().OnSwapOutSpecialAvatar();
    }
    /// <summary>
    /// 切出特殊形态
    /// </summary>
    public override void OnAvatarSwapOut(GameObject go)
    {
        // Pending attack ends are settled before the form is hidden, on the player controller
        // outside energy-up or through this class's counters inside it.
        if (!bEnergyUpStatus)
        {
            var dftPlayerAvatar = CharacterSystem.FindChild(gameObject, "player");
            if (dftPlayerAvatar != null)
                dftPlayerAvatar.SetActive(false);
            m_activeAnimCtrl.CompensateAnimPipeline();
        }
        else
        {
            CompensateAnimPipeline();
            m_energy.OnEnergyUpEffect(false, true);

            var dftPlayerAvatar = CharacterSystem.FindChild(gameObject, "player");
            if (dftPlayerAvatar != null)
                dftPlayerAvatar.SetActive(false);
        }

        //防止切出时造成的伤害还没有结束
        gameObject.GetComponent<CharacterAttack>().CleanDamageStat();
    }

    /// <summary>
    /// 当subAvatar改变 avatarName实例 记得调用这个函数更新activeAnimCtrl
    /// </summary>
    public void RefershActiveAnimCtrl()
    {
        // The stored controller changes only when a "player" child is found; otherwise the
        // previous one is kept.
        var dftPlayerAvatar = CharacterSystem.FindChild(gameObject, "player");
        if(dftPlayerAvatar != null)
            m_activeAnimCtrl = dftPlayerAvatar.GetComponent<AvatarAnimCtrlGeneral>() ;

        //绑定AvatarAnimCtrl回调
        if (activeAnimCtrl != null)
        {
            // Callbacks go to activeAnimCtrl, which is the sub-avatar's controller when one is
            // active, not necessarily the one just stored.
            activeAnimCtrl.onAttackStart = this.OnAttackStart;
            activeAnimCtrl.onAttackApply = this.OnAttack;
            activeAnimCtrl.onAttackEnd = this.OnAttackEnd;
            activeAnimCtrl.onRemoveCharacter = this.OnRemoveCharacter;
            activeAnimCtrl.onHideBubbleSphere = this.OnHideBubbleSphere;
            activeAnimCtrl.onSkillApply = this.OnSkillApply;
            activeAnimCtrl.onSkillEnd = this.OnSkillEnd;
        }
    }

    public void OnRemoveCharacter()
    {
        gameObject.GetComponent<CharacterStatus>().RemoveCharacter();
    }

    public void OnHideBubbleSphere()
    {
        Transform bubbleSphere = transform.Find("BubbleSphere");
        if (bubbleSphere)
            bubbleSphere.gameObject.SetActive(false);
    }


    protected override void Awake()
    {
        hasDeathNotify = false;

        // Two registrations: the bare instance id maps to this object, and the id with subAvatarNM
        // appended maps to the default child.
        Singleton<EntityManager>.GetInstance().AddEntity(gameObject.GetInstanceID().ToString(), gameObject);

        //规定 解决subAvatar"paly"的缺陷 以后一律明确重写defaultAvatarName
        m_SubAvatarNM = defaultAvatarName;
        Singleton<EntityManager>.GetInstance().AddEntity(gameObject.GetInstanceID().ToString() + subAvatarNM, CharacterSystem.FindChild(gameObject,
            m_SubAvatarNM));

        // Callbacks are bound and the counters reset before base.Awake runs.
        RefershActiveAnimCtrl();

        attackApplyCmt = 0;
        attackEndCmt = 0;
        base.Awake();
        animMaps = GetComponent<AttackAnimMaps>();
    }

    protected override void Start()
    {
        // The controller receives its init event before base.Start runs.
        if (activeAnimCtrl != null)
            activeAnimCtrl.RecvInitEvent(null);
        base.Start();
    }

    public void OnAttackStart(Vector3 pos, Quaternion rot)
    {
        
    }

    public void OnAttack()
    {
        gameObject.GetComponent<CharacterAttack>().DoAttack();
    }

    public void OnAttackEnd()
    {
        var aiBb = GetComponent<AIBlackBoard>();
        if (aiBb)
        {
            // Example: with maxAttackNumber 3, a count of 3 stays at 3 after the increment and
            // clamp.
            aiBb.attackNumber++;
            aiBb.attackNumber = Mathf.Min(aiBb.maxAttackNumber, aiBb.attackNumber);
        }
        gameObject.GetComponent<CharacterAttack>().StartDamage();
    }

    /// <summary>
    /// 子skill动作结束点.
    /// </summary>
    public void NotifySubAvatarAnimEnd()
    {
        var sbs = SingletonBehaviour<NewSkillManager>.GetInst().
            GetSkillBaseByTag(gameObject.GetInstanceID().ToString() + subAvatarNM + subAvatarInstanceId);
        foreach (var sb in sbs)
        {
            sb.OnTrigger(AnimStage.end);
        }
    }

	/// <summary> hack方式.可以考虑动画曲线也是可重载的.</summary>
	public static void ChangeAnimClipImpl(AvatarAnimCtrl aaCtrl, AttackAnimMaps aaMaps, PrimaryWeaponType primaryType)
    {
        //change attack animation
        String clipName = GetPrimaryWeaponTypeAttackName(primaryType);
        
        // A missing clip is only logged, and the steps below still run.
        AnimationClip targetClip = aaMaps.GetAttackClipByName(clipName);
        if (!targetClip)
            Debug.LogError("can not find clip " + clipName);
        aaCtrl.ResetAttackLayer();
        RuntimeAnimatorController rac = aaCtrl.animator.runtimeAnimatorController;
        AnimatorOverrideController orac = rac as AnimatorOverrideController;

        // Unwrapping an existing override means each call builds over the base controller, so
        // overrides never stack.
        if (orac != null)
            rac = orac.runtimeAnimatorController;
       
        AnimatorOverrideController tempRAC = new AnimatorOverrideController();
        tempRAC.runtimeAnimatorController = rac;

        {
            int? idx = GetAttackAnimIdx(rac.animationClips);
            // When the base controller has no clip named in animAttackAllNames, the animator keeps
            // its controller, although ResetAttackLayer has already run.
            if (!idx.HasValue)
                return;
			String cmpClipName = rac.animationClips[idx.Value].name;
            // The weapon's clip is placed in the slot of the base controller's attack clip, in a
            // fresh override, so the clip set by the previous weapon is dropped.
            tempRAC[cmpClipName] = targetClip;
            aaCtrl.animator.runtimeAnimatorController = tempRAC;
        }
    }

    public override void OnChangeWeapon(ItemInventory weapon)
    {
        if (activeAnimCtrl == null)
            return;
        // The speed factor is set only on an initialized animator, while the clip swap below runs
        // in either case.
        if (activeAnimCtrl.animator.isInitialized)
        {
            activeAnimCtrl.animator.SetFloat("AttackMulFactor", weapon.SpeedAttack);
        }

        ChangeAnimClipImpl(activeAnimCtrl, animMaps, weapon.PrimaryType);
    }

    private static int? GetAttackAnimIdx(AnimationClip[] clips)
    {
        // Returns the position of the first clip, in array order, whose name is in
        // animAttackAllNames, or null when none matches.
        int idx = -1;
        foreach (var clip in clips)
        {
            idx++;
            foreach (var attackName in animAttackAllNames)
            {
                if (clip.name == attackName)
                    return idx;
            }
        }
        return null;
    }

    private static string GetPrimaryWeaponTypeAttackName(PrimaryWeaponType primaryType)
    {
        // MELEE, STAFF and BOOMERANG share one clip; types not listed return string.Empty.
        switch (primaryType)
        {
            case PrimaryWeaponType.NONE:
                return "ark1";
            case PrimaryWeaponType.MELEE:
                return "atk2";
            case PrimaryWeaponType.STAFF:
                return "atk2";
            case PrimaryWeaponType.GUN:
                return "atk_gun";
            case PrimaryWeaponType.BOW:
                return "atk_bow";
            case PrimaryWeaponType.BOOMERANG:
                return "atk2";
        }
        return string.Empty;
    }

    protected override void Update()
    {
        base.Update();
        if (activeAnimCtrl == null || activeAnimCtrl.animator == null)
        {
            this.m_attackTime = 1f;
            return;
        }
        AnimatorStateInfo info01 = activeAnimCtrl.animator.GetCurrentAnimatorStateInfo(AvatarAnimCtrl.kAnimLayerUpperBody);
        if (info01.IsName("Attack"))
        {
            // Example: normalizedTime 0.5 gives 0.5, while 0.85 gives 1, so the last fifth of an
            // attack already counts as finished.
            if (info01.normalizedTime > 0.8f)
            {
                this.m_attackTime = 1f;
            }
            else
            {
                this.m_attackTime = info01.normalizedTime;
            }
        }
        else
        {
            this.m_attackTime = 1f;
        }
    }

    public override void GotHit(float time)
    {
        base.GotHit(time);

        // Only non-hero characters play the hit reaction.
        if (IsHero == false)
        {
            if (activeAnimCtrl != null)
            {
                activeAnimCtrl.RecvHitEvent();
            }
        }

    }

    [RPC]
    public override void Attacking(Vector3 position, Quaternion rotation)
    {
        base.Attacking(position, rotation);
        var weaponItem = this.characterInventory.currentWeapon;
        bool bCanAttck = false;
        if (weaponItem)
        {
            // Attacking is allowed with no weapon, or when the current weapon's bWeaponUse is set.
            bCanAttck = weaponItem.GetComponent<ItemInventory>().bWeaponUse;
        }
        // The overheat bubble is shown to non-AI characters, and Const.Inst.showHotMax stops it
        // repeating while that flag stays set.
        if (!bCanAttck && !Const.Inst.showHotMax && ! gameObject.GetComponent<CharacterCast>().IsAI)
        {
            gameObject.GetComponent<CharacterHUD>().SetBubbleInfo("武器过热不能攻击.");
            Const.Inst.showHotMax = true;
        }

        if ((weaponItem != null && bCanAttck) || weaponItem == null)
        {
            if (activeAnimCtrl != null)
            {
                activeAnimCtrl.RecvAttackEvent(position, rotation);
            }
        }

    }

    public override void Moving(Vector3 dir, float mult)
    {
     
        // While the energy character is active, movement is left to the base class.
        if (m_energy.EnergyCharacter.gameObject.activeInHierarchy)
        {
            base.Moving(dir, mult);
        }
        else
        {

            if (activeAnimCtrl == null)
            {
                this.speedMoveMult = 1 * mult * MoveSpeedRate;
                this.moveDirection = dir;
                return;
            }
            // not be hitted
            if (!activeAnimCtrl.bHitAnimPlaying)
            {
                // enhance the move speed when the avatar is in attack animation. falling down
                if (activeAnimCtrl.bAttackAnimPlaying)
                {
                    this.speedMoveMult = SpeedMultWhileAttack * mult * MoveSpeedRate;
                }
                else
                {
                    this.speedMoveMult = 1 * mult * MoveSpeedRate;
                }
                this.moveDirection = dir;
            }
        }

    }

    protected override Vector3 moveDirection
    {
        get
        {
            return this.direction;
        }

        set
        {
            // The input is scaled by speedMoveMult and set to zero when frozen; only a result
            // longer than 0.1 turns the character.
            this.direction = value * speedMoveMult;
            float speedFrozenRate = 1f;
            if (speedFrozen)
            {
                speedFrozenRate = 0f;
            }
            this.direction = this.direction * speedFrozenRate;
            if (this.direction.magnitude > 0.1f)
            {
                Quaternion targetRotation = Quaternion.LookRotation(this.direction);
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, Time.deltaTime * TurnSpeed);
            }
            // The turn happens before the dot product, so a partly turned body moves slower.
            // Example: speedMulFactor 1, Speed 3, speedInc 0 and a unit direction along forward
            // give 1*3*(1+1)*5 = 30, and a direction opposite to forward gives 0.
            this.direction *= (speedMulFactor * this.Speed + speedInc) * (Vector3.Dot(gameObject.transform.forward, direction) + 1) * 5;
            this.motor.Move(this.direction);

            if (activeAnimCtrl != null)
            {
                Vector3? targetPos = cacheSkill.targetPos;
                // Facing a skill target is applied after the move, so it overrides the Slerp turn
                // while the skill animation plays.
                if (targetPos.HasValue && activeAnimCtrl.SkillAnimPlaying)
                {
                    this.transform.LookAt(cacheSkill.targetPos.Value);
                }
            }

            this.AnimationMove(motor.controller.velocity.magnitude * 0.1f);
        }
    }

    protected override void AnimationMove(float magnitude)
    {
        if (activeAnimCtrl != null)
            activeAnimCtrl.RecvMarchEvent(magnitude);
        if (m_energy)
        {
            // The energy component enters its move state only while the scaled controller speed
            // exceeds MoveMagnitude.
            if (magnitude > this.MoveMagnitude)
            {
                m_energy.ChangeMoveState();
            }
            else
            {
                m_energy.StopMoveState();
            }
        }
    }

}
