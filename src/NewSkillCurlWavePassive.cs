/*
 * A passive skill that heals its owner while the owner is idle. An idle tick is one with no newly
 * recorded hit on the owner's DamageManager and no attack animation playing on the target. OnStay
 * runs each tick and, once idle, arms a deadline m_data.time seconds ahead. When that deadline
 * passes, it shows the effect, adds HPmax * radio to the owner and re-arms the deadline every
 * m_data.interval seconds. Any tick that is not idle clears the deadline and hides the effect, so
 * the delay restarts from zero. CleanUpHook destroys the effect when the passive ends.
 */
using UnityEngine;

public class NewSkillCurlWavePassive : NewSkillGeneral
{
  public NewSkillCurlWavePassiveData m_data = null;

	public GameObject applyEFF = null;

	//用于触发一次性回血计时器
	public float? healDueTime = null;
	/// <summary>
	/// Holds the last DamageManager.lastHitTime value seen, so that a new hit shows up as a change.
	/// </summary>
	public float? lastHitTimeObserver = null;

  public NewSkillCurlWavePassive(long aOwnerId, string aSubAvatarnm, int aInstanceid
									, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
   {
		 this.subTag = subTag;
		 this.m_canSwap = canSwap;
     this.skillTriggerType = tp;
     CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
     m_data = aData as NewSkillCurlWavePassiveData;
     OnInit();
   }

   protected override NewSkillGeneralData data { get { return m_data; } }
   protected override bool triggerAnimOnInit { get { return false; } }

   //检查上次攻击记录是否退出状态
   public bool CheckLastAttack (DamageManager dm)
   {
		 if (!dm.lastHitTime.HasValue) {
			 lastHitTimeObserver = null;
			 return true;
		 } else if (dm.lastHitTime != lastHitTimeObserver) {
			 lastHitTimeObserver = dm.lastHitTime;
			 return false;
		 } else {
			 return true;
		 }
	 }

  public override void OnStay ()
  {
    base.OnStay();
    if (hasInit)
    {
			//没有进行攻击状态
			bool busy = true;

			if (target != null && owner != null) {
				DamageManager damageManager = owner.GetComponent<DamageManager> ();
				if (CheckLastAttack(damageManager)) {
					AvatarAnimCtrl avatarAnimCtrl = target.GetComponent<AvatarAnimCtrl> ();
					if (avatarAnimCtrl != null && !avatarAnimCtrl.bAttackAnimPlaying) {
						// "busy" false here means the heal timer should keep running; any other
						// path resets it.
						busy = false;
						//只在第一次进入时触发
						if (!healDueTime.HasValue) {
							// With time 3 and the owner going idle at realtime 10, the first heal
							// is due at 13.
							healDueTime = Time.realtimeSinceStartup + m_data.time;
						}
					}
				}
			}
			if (busy) {
				healDueTime = null;
				TryCloseRender ();
			}
			if (healDueTime.HasValue) {//激活后才显示
				if (healDueTime.Value < Time.realtimeSinceStartup) {
					ShowRender ();
					//刷新计时
					healDueTime = Time.realtimeSinceStartup + m_data.interval;

					if (owner != null) {
						// With HPmax 500 and radio 0.1, each heal sends Mathf.RoundToInt(50) = 50
						// HP.
						int hpSend = Mathf.RoundToInt (owner.GetComponent<CharacterStatus> ().HPmax * m_data.radio);
						owner.GetComponent<CharacterStatus> ().AddHP (hpSend);
					}
				}
			}
    }
  }

	public void TryCloseRender() {
		if (applyEFF != null) {
			applyEFF.SetActive (false);
		}
	}

	/// <summary>
	/// The effect is generated on the first show and then reused by toggling it active; nothing is
	/// generated while target is null.
	/// </summary>
	public void ShowRender() {
		if (applyEFF != null) {
			applyEFF.SetActive (true);
		} else {
			if (target != null) {
				applyEFF  = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, target.transform, true);
			}
		}
	}

	/// <summary>
	/// Unlike TryCloseRender, this destroys the effect and nulls the field, so a later ShowRender
	/// would generate a new one.
	/// </summary>
	public void CleanRender()
	{
		if (applyEFF != null) {
			GameObject.Destroy(applyEFF);
			applyEFF = null;
		}
	}

	//退出被动
	public override void CleanUpHook()
	{
		CleanRender ();
	}
}
