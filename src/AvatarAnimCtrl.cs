/*
 * Turns attack, hit and skill requests into Animator actions, checked against the states and
 * transitions on upper-body layer 1 and total-body layer 2. Attack and hit requests are buffered:
 * the Recv methods record a deadline, and each Update tries hit, then attack, then skill. A
 * buffered action plays only while its deadline is unexpired and the layers allow it, and it is
 * cleared once played. Skill requests play at once. Animation events call the On* methods, which
 * forward to the public Action callbacks. Subclasses supply the Play* and Redraw* behaviour.
 */
using UnityEngine;
using System;
using System.Text;

public abstract class AvatarAnimCtrl : MonoBehaviour {

    public const int kAnimLayerUpperBody = 1;
    public const int kAnimLayerTotalBody = 2;

    public Animator animator { get { return anim; } }

    public Action<Vector3, Quaternion> onAttackStart;
    public Action onAttackApply;
    public Action onAttackEnd;
    public Action onSkillApply;
    public Action onSkillEnd;
    public Action onRemoveCharacter;
    public Action onHideBubbleSphere;

    /// <summary>
    /// Null means no attack is pending. Otherwise it holds a real-time deadline, as seconds since
    /// startup. An expired value is not cleared; it keeps failing until the next request or
    /// InitAttackValidTime replaces it.
    /// </summary>
    protected float? attackTimeLastRecord = null;
    public float attackTimeValid = 0.0f;
    /// <summary>
    /// In the hit checks, an Attack state at or past this normalized time blocks a pending hit. An
    /// earlier point lets the hit through.
    /// </summary>
    public float attackInteruptableParamNM = 0.3f; // 30% -- if start another skill animation while attack animation is playing , less than 30% of attack animation can be interrupted.
    protected Vector3 attackCtxPos;
    protected Quaternion attackCtxRot;

    /// <summary>
    /// Same pattern as the attack deadline, using beHitTimeValid.
    /// </summary>
    protected float? beHitTimeLastRecord = null;
    public float beHitTimeValid = 0.0f;

    protected float? skillTimeLastRecord = null;
    /// <summary>
    /// Normalized time does not go below zero, so with -1 any SkillGeneral state blocks hits.
    /// </summary>
    public float skillInteruptableParamNM = -1;
    public float skillTimeValid = 0.1f;

    public virtual bool bHitAnimPlaying
    {
        get
        {
            // Damage itself, entering Damage, or moving from Damage to DamageImmune all count as
            // the hit animation playing.
            return IsInState(anim, kAnimLayerTotalBody, "Damage") ||
                IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "EmptyTB", "Damage") ||
                IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "Damage", "DamageImmune");
        }
    }

    public virtual bool bAttackAnimPlaying
    {
        get
        {
            // Counts the Attack state and both transitions into and out of it on layer 1.
            return IsInState(anim, kAnimLayerUpperBody, "Attack") ||
                IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "Attack")||
                IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "Attack", "EmptyUB");
        }
    }

    public virtual bool SkillAnimPlaying
    {
        get
        {
            return IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") ||
                IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "SkillGeneral")||
                IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "SkillGeneral", "EmptyUB");
        }
    }

    public void OnAttackApply()
    {
        // Counted so CompensateAnimPipeline can later pair each apply with an end.
        nPlayApply++;

        if (onAttackApply != null)
            onAttackApply();
    }

    public void OnAttackEnd()
    {
        nPlayEnd++;

        if (onAttackEnd != null)
            onAttackEnd();
    }

    public void OnSkillCastEnd()
    {
        if (onSkillEnd != null)
            onSkillEnd();
    }

    public void OnSkillCast()
    {
        if (onSkillApply != null)
            onSkillApply();
    }

    public void OnRemoveCharacter()
    {
        if (onRemoveCharacter != null)
            onRemoveCharacter();
    }

    public void OnHideBubbleSphere()
    {
        if (onHideBubbleSphere != null)
            onHideBubbleSphere();
    }

    /// <summary>
    /// Returns null outside the state, including during any transition on the layer. In a
    /// comparison, a null value gives false. The integer part counts loops: 1.4 means 40% into the
    /// second loop.
    /// </summary>
    public static float? GetAnimTimeNM(Animator anim, int layer, string name)
    {
        if (IsInState(anim, layer, name) == false)
            return null;
        else
            return anim.GetCurrentAnimatorStateInfo(layer).normalizedTime;
    }

    /// <summary>
    /// Returns false during any transition on the layer, even if the current state matches. Callers
    /// therefore add IsInTransition checks.
    /// </summary>
    public static bool IsInState(Animator anim, int layer, string name)
    {
        if (anim == null || string.IsNullOrEmpty(name))
            return false;

        return (anim.GetCurrentAnimatorStateInfo(layer).IsName(name) && !anim.IsInTransition(layer));
    }

    /// <summary>
    /// Builds a name such as "UpperBodyLayer.EmptyUB -&gt; UpperBodyLayer.Attack" and compares its
    /// hash with the active transition's fullPathHash. The layer and state names must match the
    /// Animator controller's exactly.
    /// </summary>
    public static bool IsInTransition(Animator anim, int layer, string layerName, string fromName, string toName)
    {
        if (anim == null || string.IsNullOrEmpty(layerName) || string.IsNullOrEmpty(fromName) || string.IsNullOrEmpty(toName))
            return false;

        var inTrans = anim.IsInTransition(layer);

        if (inTrans == true) 
        {
            var sb = new StringBuilder(layerName);
            sb.Append(".");
            sb.Append(fromName);
            sb.Append(" -> ");
            sb.Append(layerName);
            sb.Append(".");
            sb.Append(toName);

            int hash = Animator.StringToHash(sb.ToString());

            if (anim.GetAnimatorTransitionInfo(layer).fullPathHash == hash)
                return true;
        }

        return false;
    }

    public virtual bool CanApplySkillEvent() 
    {
        // Only being in SkillGeneral, or entering it, refuses the skill. Leaving it is allowed, so
        // a new skill can start as the last one fades out.
        bool bInSkillGeneral = IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "SkillGeneral");

        if (bInSkillGeneral == true)
            return false;

        return true;
    }

    public virtual bool CanApplyAttackEvent()
    {
        //valid time
        if (attackTimeLastRecord == null) 
        {
            return false;
        }
        else
        {
            // Past the deadline the request is ignored, but the value stays set.
            if (Time.realtimeSinceStartup > attackTimeLastRecord.Value)
                return false;
        }

        //hit action
        bool bInHitState = IsInState(anim, kAnimLayerTotalBody, "Damage") ||
            IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "EmptyTB", "Damage") || 
            IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "Damage", "DamageImmune");

        if (bInHitState == true)
            return false;

        // Unlike the attack check below, this also refuses while the skill is leaving. Leaving
        // Attack does not refuse, so a new attack can start as the last one fades.
        bool bInSkillGeneral = IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") || 
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "SkillGeneral")||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "SkillGeneral", "EmptyUB");

        if (bInSkillGeneral == true)
            return false;

        bool bInAttack = IsInState(anim, kAnimLayerUpperBody, "Attack") ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "Attack");

        if (bInAttack == true) 
            return false;

        return true;
    }

    public virtual bool CanApplyHitEvent()
    {
        //valid time
        if (beHitTimeLastRecord == null)
        {
            return false;
        }
        else
        {
            if (Time.realtimeSinceStartup > beHitTimeLastRecord.Value)
                return false;
        }

        // For example, with attackInteruptableParamNM 0.3, an attack at 0.2 does not block the
        // hit, and TryApplayHit then interrupts the attack. At 0.5, or while exiting Attack, the
        // hit waits.
        bool bInAttack = (IsInState(anim, kAnimLayerUpperBody, "Attack") &&
            GetAnimTimeNM(anim, kAnimLayerUpperBody, "Attack") >= attackInteruptableParamNM) ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "Attack", "EmptyUB");

        if (bInAttack == true)
            return false;

        bool bInSkillGeneral = (IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") &&
            GetAnimTimeNM(anim, kAnimLayerUpperBody, "SkillGeneral") >= skillInteruptableParamNM) ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "SkillGeneral", "EmptyUB");

        if (bInSkillGeneral == true)
            return false;

        // Refuses while already in, or entering, Damage or DamageImmune, so hits do not stack.
        bool bInHitState = IsInState(anim, kAnimLayerTotalBody, "Damage") ||
            IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "EmptyTB", "Damage") ||
            IsInState(anim, kAnimLayerTotalBody, "DamageImmune") || 
            IsInTransition(anim, kAnimLayerTotalBody, "TotalBodyLayer", "Damage", "DamageImmune");

        if (bInHitState == true)
            return false;

        return true;
    }

    public virtual bool CanReceiveAttackEvent()
    {
        return true;
    }

    public virtual bool CanReceiveSkillEvent()
    {
        return true;
    }

    public virtual bool CanReceiveHitEvent()
    {
        // Same attack and skill tests as CanApplyHitEvent, but run when the hit arrives. A hit
        // that arrives late in an attack is not recorded at all.
        bool bInAttack = (IsInState(anim, kAnimLayerUpperBody, "Attack") &&
            GetAnimTimeNM(anim, kAnimLayerUpperBody, "Attack") >= attackInteruptableParamNM) ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "Attack", "EmptyUB");

        if (bInAttack == true)
            return false;

        bool bInSkillGeneral = (IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") &&
            GetAnimTimeNM(anim, kAnimLayerUpperBody, "SkillGeneral") >= skillInteruptableParamNM) ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "SkillGeneral", "EmptyUB");

        if (bInSkillGeneral == true)
            return false;

        return true;
    }

    protected virtual void Awake()
    {
        // Subclasses that override Awake must call this, or anim stays null.
        anim = GetComponent<Animator>();
    }

    protected virtual void Update()
    {
        // Each frame, a hit is tried before an attack and a skill.
        TryApplayHit();
        TryApplayAttack();
        TryApplaySkill();
    }

    public void TryApplayAttack()
    {
        if (CanApplyAttackEvent() == true)
        {
            // onAttackStart gets the position and rotation stored by the last RecvAttackEvent.
            if (onAttackStart != null)
                onAttackStart(attackCtxPos, attackCtxRot);

            PlayAttackAnim();
            // Clearing the deadline makes each request play at most once.
            attackTimeLastRecord = null;
        }
    }

    public void TryApplaySkill()
    {
    }

    public void TryApplayHit()
    {
        if (CanApplyHitEvent() == true)
        {
            // After the hit animation, the Redraw hooks let subclasses cut short any attack or
            // skill on the upper body.
            PlayHitAnim();
            RedrawAttack();
            RedrawSkill();

            beHitTimeLastRecord = null;
        }
    }

    public virtual void RedrawAttack()
    {
    }

    public virtual void RedrawSkill()
    {
    }

    public virtual void RecvAttackEvent(Vector3 pos, Quaternion rot)
    {
        if (CanReceiveAttackEvent() == true)
        {
            // For example, a window of 0.2 s with a request at 10.0 gives a deadline of 10.2. A
            // newer request replaces both the deadline and the stored position and rotation.
            attackTimeLastRecord = Time.realtimeSinceStartup + attackTimeValid;
            attackCtxPos = pos;
            attackCtxRot = rot;
        }
    }

    protected virtual void PlayAttackAnim()
    {

    }

    protected virtual void PlayHitAnim()
    {

    }

    protected virtual void PlaySkillAnim()
    {

    }

    protected virtual void PlayRunAnim(float mag)
    {

    }

    public virtual void PlayDeadAnim()
    {
        //avoid unity warning:
        //You are trying to get an Animator Parameter from the Animator component. 
        //This is not possible because the Animator is not initialised. 
        //You should do this in a MonoBehaviour Awake function.
        if (anim.isInitialized)
            anim.SetBool("Dead", true);
    }

    public virtual void RecvMarchEvent(float mag)
    {
        PlayRunAnim(mag);
    }

    public virtual void RecvHitEvent()
    {
        // Records a deadline only if a hit could be accepted right now.
        if (CanReceiveHitEvent() == true)
            beHitTimeLastRecord = Time.realtimeSinceStartup + beHitTimeValid;
    }

    public virtual void RecvSkillEvent()
    {
        // Plays at once when allowed, and is dropped otherwise.
        if (CanApplySkillEvent() == true)
        {
            PlaySkillAnim();
        }
    }

    public virtual void RecvInitEvent(float? mag = null)
    {

    }

    public void InitAttackValidTime(float aAttackValidTime, float aOnHitValidTime) 
    {
        // Changing the windows also drops any pending attack or hit.
        attackTimeValid = aAttackValidTime;
        attackTimeLastRecord = null;

        beHitTimeValid = aOnHitValidTime;
        beHitTimeLastRecord = null;
    }

    public void ResetAttackLayer() 
    {
        // Sends any outstanding attack-end callbacks before forcing layer 1 back to EmptyUB, so
        // listeners are not left waiting for an end.
        CompensateAnimPipeline();

        if (anim.isInitialized)
            anim.Play("EmptyUB", kAnimLayerUpperBody);
    }

    protected Animator anim;
    /// <summary>
    /// Count the animation-event calls. Their difference is the number of applied attacks still
    /// without an end.
    /// </summary>
    protected int nPlayApply = 0;
    protected int nPlayEnd = 0;

    /// <summary>
    /// Does nothing when ends already equal or exceed applies.
    /// </summary>
    public void CompensateAnimPipeline()
    {
        while (nPlayApply > nPlayEnd)
        {
            // Each pass raises nPlayEnd by one and closes one gap, until none is left. For example,
            // 3 applies and 1 end become 3 and 3.
            OnAttackEnd();
        }
    }

}
