using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One attack runs from DoAttack (the clip's apply event) to StartDamage (its end event). The
/// targets struck in between are collected, and at the end the character's skills get the
/// AttackInput event with the attack count and those targets.
/// </summary>
public class CharacterAttack : MonoBehaviour
{
    public enum AttackType
    {
        Melee,
        Ranged,
    }

    [HideInInspector]
    public int attackCount = 0;
    private List<GameObject> hitObjects = new List<GameObject>();
    private CharacterSystem system;
    private bool attacking;

    void Awake()
    {
        system = GetComponent<CharacterSystem>();
    }

    /// <summary>
    /// A near-attack avatar strikes the cone in front of it; any other form fires the held weapon.
    /// </summary>
    public void DoAttack()
    {
        if (system.IsDead)
            return;
        attacking = true;

        if (system.bNearAttack)
        {
            NearAttack(system.activeSubAvatar.GetComponent<SubAvatarManager>());
        }
        else
        {
            system.characterInventory.WeaponAttack();
        }
    }

    private void NearAttack(SubAvatarManager avatar)
    {
        // attackAngle is the cone's full width; the query takes the half-width.
        List<CharacterCast> targets = CharacterArray.GetRangeAngleCharacters(gameObject,
            system.characterStatus.PrimaryWeaponDistance, avatar.attackAngle * 0.5f);
        foreach (CharacterCast target in targets)
        {
            DamageManager damageManager = target.m_object.GetComponent<DamageManager>();
            if (!damageManager)
                continue;
            Vector3 dir = (target.m_object.transform.position - transform.position).normalized;
            damageManager.ApplayDamage((int)avatar.attackDamage, dir, gameObject);
            ApplyCommonAttackEffect(target.m_object, AttackType.Melee);
            SendMessage("OnApplyHitBack", target.m_object);
            target.m_object.SendMessage("OnLockStateChange", gameObject);
        }
    }

    /// <summary>
    /// Ends the attack begun by DoAttack.
    /// </summary>
    public void StartDamage()
    {
        // A special avatar's end event reaches both its AvatarAnimCtrl and its SubAvatarManager: one attack ends once.
        if (!attacking)
            return;
        attacking = false;
        attackCount++;
        system.SendSkillEvent(NewSkillBase.eventTp.AttackInput,
            new List<object> { attackCount, new List<GameObject>(hitObjects) });
        CleanDamageStat();
    }

    public void CleanDamageStat()
    {
        hitObjects.Clear();
    }

    /// <summary>
    /// Every hit by this character: the target shows its hit particle and is noted for the
    /// attack's skills; while an attack buff holds, the hit also deals that share of Damage.
    /// </summary>
    public void ApplyCommonAttackEffect(GameObject target, AttackType type)
    {
        if (!target)
            return;
        if (!hitObjects.Contains(target))
            hitObjects.Add(target);

        DamageManager damageManager = target.GetComponent<DamageManager>();
        if (!damageManager)
            return;
        damageManager.AddParticle(target.transform.position);

        var bucket = Singleton<BuffMgr>.GetInst().GetBuffBucket(system.selfTag + BuffTargetDesc.attackBuf) as BuffBucketFloat;
        bool found = false;
        float ratio = bucket == null ? 0f : bucket.GetValidVal(ref found, GetValEnum.Sum);
        if (ratio > 0f)
        {
            damageManager.ApplayDamage((int)(system.characterStatus.Damage * ratio), Vector3.zero, gameObject);
        }
    }
}
