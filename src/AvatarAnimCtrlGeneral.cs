/*
 * Concrete controller that maps the base class's actions to Animator parameters. It sets the
 * triggers Attack, GetHit and GeneralSkill, the interrupt triggers AttackInt and GeneralSkillInt,
 * and the float Mag. Each is set only after the Animator is initialized. Buffering and gating come
 * from AvatarAnimCtrl through the base Awake and Update calls.
 */
using UnityEngine;

public class AvatarAnimCtrlGeneral : AvatarAnimCtrl
{
    protected override void Awake()
    {
        // Needed so the base class caches the Animator.
        base.Awake();
    }

    // Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
    protected override void Update()
    {
        // Runs the base's per-frame hit, attack and skill attempts.
        base.Update();
	}

    protected override void PlayAttackAnim()
    {
        if (anim.isInitialized)
            anim.SetTrigger("Attack");
    }

    protected override void PlayHitAnim()
    {
        if (anim.isInitialized)
            anim.SetTrigger("GetHit");
    }

    protected override void PlayRunAnim(float mag)
    {
        if (anim.isInitialized)
            anim.SetFloat("Mag", mag);
    }

    protected override void PlaySkillAnim()
    {
        // Before a skill starts, any running or starting attack is interrupted and its missing end
        // callbacks are sent.
        RedrawAttack();
        CompensateAnimPipeline();

        if (anim.isInitialized)
            anim.SetTrigger("GeneralSkill");
    }

    public override void RedrawAttack()
    {
        // Only an attack that is playing or starting gets AttackInt. One already fading out is
        // left alone.
        bool bInAttack = IsInState(anim, kAnimLayerUpperBody, "Attack") ||
            IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "Attack");

        if (bInAttack == true && anim.isInitialized)
        {
            anim.SetTrigger("AttackInt");
        }
    }


    public override void RedrawSkill()
    {
        // Only a skill that is playing or starting is interrupted.
        bool bInSkillGeneral = IsInState(anim, kAnimLayerUpperBody, "SkillGeneral") ||
             IsInTransition(anim, kAnimLayerUpperBody, "UpperBodyLayer", "EmptyUB", "SkillGeneral");

        if (bInSkillGeneral == true && anim.isInitialized)
        {
            anim.SetTrigger("GeneralSkillInt");
        }
    }
}
