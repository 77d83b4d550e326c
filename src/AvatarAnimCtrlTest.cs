/*
 * 角色动画状态机工具软件
 * @note 该软件帮助灵剑的具有静态动画状态机的角色变身为动画状态机不熟悉的策划需求
 */
using UnityEngine;

/// <summary>
/// Test component that exposes context-menu commands in the inspector, feeding attack, march and
/// hit events into the base animation controller, and logs the state of the upper-body layer.
/// </summary>
public class AvatarAnimCtrlTest : AvatarAnimCtrlGeneral
{

    public Vector3 attackPos;
    public Vector3 attackRot;
	
	public float marchMag;
	
	// 改变动画速度
	public AnimationClip clip;
    public string oldClipName;
    public float speed;
	// 改变动画速度 （end）
    protected override void Awake()
    {
        base.Awake();
    }
	
	// 通用攻击
    [ContextMenu("ATTACK")]
    public void EmitAttackCMD()
    {
        Debug.Log("FC " + Time.frameCount + " ATTACK CMD EMIT!");
        // The rotation is built from the three components of attackRot.
        RecvAttackEvent(attackCtxPos, Quaternion.EulerAngles(attackRot.x, attackRot.y, attackRot.z));
    }
	
	[ContextMenu("MARCH")]
    public void EmitMarchCMD()
    {
		RecvMarchEvent(marchMag);
    }
	
	[ContextMenu("ONHIT")]
    public void EmitOnHitCMD()
    {
		RecvHitEvent();
    }
	
	public void GenReport()
	{
		 // Both flags are false when the upper-body layer is playing any state other than these
		 // two.
		 bool inEmptyUB = 
		anim.GetCurrentAnimatorStateInfo(kAnimLayerUpperBody).IsName("EmptyUB");
		
		bool inAttack = 
		anim.GetCurrentAnimatorStateInfo(kAnimLayerUpperBody).IsName("Attack");
		
		bool inTransition = anim.IsInTransition(kAnimLayerUpperBody);
		
			
		string transitionLabel = "vacant";
		if (inTransition)
		{
			// The hashes are full transition paths of the form "Layer.State -> Layer.State", so
			// any other transition leaves the label as "vacant".
			int emptyToAttackHash = Animator.StringToHash("UpperBodyLayer.EmptyUB -> UpperBodyLayer.Attack");					
			int attackToEmptyHash = Animator.StringToHash("UpperBodyLayer.Attack -> UpperBodyLayer.EmptyUB");
		
			AnimatorTransitionInfo atrainfo = anim.GetAnimatorTransitionInfo(kAnimLayerUpperBody);
			if (atrainfo.fullPathHash == emptyToAttackHash)
			{
				transitionLabel = "EmptyUB -> Attack";
			}
			else if (atrainfo.fullPathHash == attackToEmptyHash)
			{
				transitionLabel = "Attack -> EmptyUB";
			}
		}
			
		Debug.Log("FC " + Time.frameCount + " IS_EMPTY " + inEmptyUB + " IS_ATTACK "+inAttack + " " + transitionLabel);
	}
	
	// 改变动画速度
    [ContextMenu("ChangeSpeed")]
    public void SpeedChangerSimple()
    {
        // The override wraps the current controller, swaps clip in under oldClipName and
        // multiplies that clip's frameRate by speed; for example, speed 2 on a 30 fps clip gives
        // 60. Nothing changes until the override is assigned back to anim.
        AnimatorOverrideController overrides = new AnimatorOverrideController();
        overrides.runtimeAnimatorController = anim.runtimeAnimatorController;
        overrides[oldClipName] = clip;
        overrides[oldClipName].frameRate *= speed;
        anim.runtimeAnimatorController = overrides;
    }
	// 改变动画速度 ( end )
	protected override void Update()
	{
		base.Update();
	}	
}
