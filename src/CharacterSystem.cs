using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's actions and state: it moves through CharacterMotor, attacks through the active
/// avatar's animation, swaps between the default avatar and the special avatars registered with
/// AddSpecialAvatar, and reads the speed and attack buffs its skills store in BuffMgr.
/// </summary>
public class CharacterSystem : MonoBehaviour
{
    /// <summary>
    /// A struct, so each character keeps its own copy. targetPos is where the cast skill aims.
    /// </summary>
    public struct SkillCache
    {
        public Vector3? targetPos;
    }

    public string[] TargetTag = new string[0];
    [HideInInspector]
    public bool IsDead;
    public bool IsHero = false;
    public GameObject furryEffect;

    // Forward speed is about 10 * (speedMulFactor * Speed + speedInc) units per second at full input.
    public float Speed = 0.8f;
    // Speed added per level of a speed shoe buff.
    public float SpeedIncPerLevel = 0.1f;
    public float TurnSpeed = 10f;
    public float SpeedMultWhileAttack = 0.5f;
    public float MoveMagnitude = 0.1f;
    // How far a hit pushes the target away from this attacker.
    public float HitBackDistance = 0.3f;

    [HideInInspector]
    public float speedAttack;
    [HideInInspector]
    public float speedMoveMult = 1f;
    [HideInInspector]
    public float m_attackTime = 1f;
    [HideInInspector]
    public Vector3 direction;

    [HideInInspector]
    public CharacterStatus characterStatus;
    [HideInInspector]
    public CharacterInventory characterInventory;
    [HideInInspector]
    public CharacterMotor motor;
    [HideInInspector]
    public CharacterCast cast;
    [HideInInspector]
    public EnergyUpEffect m_energy;

    [HideInInspector]
    public GameObject activeSubAvatar;
    [HideInInspector]
    public string lastSwapOutAvatarName = string.Empty;
    [HideInInspector]
    public bool bEnergyUpStatus;
    [HideInInspector]
    public bool bCacheEnergyUpStatus;
    [HideInInspector]
    public bool bFatStatus;
    [HideInInspector]
    public bool hasDeathNotify;
    [HideInInspector]
    public SkillCache cacheSkill;

    protected string m_SubAvatarNM;
    private List<GameObject> specialAvatars = new List<GameObject>();

    #region 形态
    public virtual string defaultAvatarName { get { return "player"; } }

    public string subAvatarNM
    {
        get { return activeSubAvatar ? activeSubAvatar.name : m_SubAvatarNM; }
    }

    public int subAvatarInstanceId
    {
        get { return activeSubAvatar ? activeSubAvatar.GetComponent<SubAvatarManager>().instanceId : 0; }
    }

    /// <summary>
    /// Built like NewSkillBase.tag, so it names the skills and buffs of the current avatar.
    /// </summary>
    public string selfTag
    {
        get { return gameObject.GetInstanceID().ToString() + subAvatarNM + subAvatarInstanceId; }
    }

    public virtual bool bNearAttack { get { return false; } }

    public bool bAvatarDamageable
    {
        get { return activeSubAvatar ? activeSubAvatar.GetComponent<SubAvatarManager>().bAvatarDamageable : true; }
    }

    public bool bAvatarAttackable
    {
        get { return activeSubAvatar ? activeSubAvatar.GetComponent<SubAvatarManager>().bAvatarAttackable : true; }
    }
    #endregion

    #region buff
    public bool speedFrozen { get { return GetBuffBool(BuffTargetDesc.speedFrozen); } }

    public bool attackFrozen { get { return GetBuffBool(BuffTargetDesc.attackFrozen); } }

    public float speedInc
    {
        get
        {
            var bucket = Singleton<BuffMgr>.GetInst().GetBuffBucket(selfTag + BuffTargetDesc.speedShoe) as BuffBucketInt32;
            bool found = false;
            return bucket == null ? 0f : bucket.GetValidVal(ref found, GetValEnum.Sum) * SpeedIncPerLevel;
        }
    }

    /// <summary>
    /// The passive speed buffs add percent: two buffs of 25 give 1.5.
    /// </summary>
    public float speedMulFactor
    {
        get
        {
            var bucket = Singleton<BuffMgr>.GetInst().GetBuffBucket(selfTag + BuffTargetDesc.speedPassive) as BuffBucketFloat;
            bool found = false;
            return bucket == null ? 1f : 1f + bucket.GetValidVal(ref found, GetValEnum.Sum) / 100f;
        }
    }

    private bool GetBuffBool(string target)
    {
        var bucket = Singleton<BuffMgr>.GetInst().GetBuffBucket(selfTag + target) as BuffBucketVal<bool>;
        bool found = false;
        return bucket != null && bucket.GetValidVal(ref found, GetValEnum.FirstValid) && found;
    }
    #endregion

    #region 生命周期
    protected virtual void Awake()
    {
        if (string.IsNullOrEmpty(m_SubAvatarNM))
            m_SubAvatarNM = defaultAvatarName;
        characterStatus = GetComponent<CharacterStatus>();
        characterInventory = GetComponent<CharacterInventory>();
        motor = GetComponent<CharacterMotor>();
        cast = GetComponent<CharacterCast>();
        m_energy = GetComponent<EnergyUpEffect>();
    }

    /// <summary>
    /// The energy-up model's attack clip events come back through its AvatarAnimCtrl on the
    /// "EnergyUp" child.
    /// </summary>
    protected virtual void Start()
    {
        Transform eg = m_energy ? m_energy.transform.Find("EnergyUp") : null;
        AvatarAnimCtrl egCtrl = eg ? eg.GetComponent<AvatarAnimCtrl>() : null;
        if (egCtrl)
        {
            egCtrl.onAttackApply = DoAttackApply;
            egCtrl.onAttackEnd = DoAttackEnd;
        }
    }

    protected virtual void Update()
    {
    }
    #endregion

    #region 移动
    public float MoveSpeedRate
    {
        get { return characterInventory && characterInventory.weapon ? characterInventory.weapon.MoveSpeedRate : 1f; }
    }

    public virtual void Moving(Vector3 dir, float mult)
    {
        speedMoveMult = mult * MoveSpeedRate;
        moveDirection = dir;
    }

    protected virtual Vector3 moveDirection
    {
        get { return direction; }
        set
        {
            direction = value * speedMoveMult;
            TurnTo(direction);
            direction *= MoveSpeed(1f);
            motor.Move(direction);
            AnimationMove(motor.controller.velocity.magnitude * 0.1f);
        }
    }

    protected virtual void AnimationMove(float magnitude)
    {
        if (m_energy)
        {
            if (magnitude > MoveMagnitude)
                m_energy.ChangeMoveState();
            else
                m_energy.StopMoveState();
        }
    }

    /// <summary>
    /// Units per second at full input; zero while a frozen buff holds.
    /// </summary>
    private float MoveSpeed(float mult)
    {
        if (speedFrozen)
            return 0f;
        return (speedMulFactor * Speed + speedInc) * 10f * mult;
    }

    private void TurnTo(Vector3 dir)
    {
        dir.y = 0;
        if (dir.magnitude > 0.1f)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * TurnSpeed);
    }

    [RPC]
    public void MoveToPosition(Vector3 position, float mult, float magnitude)
    {
        Vector3 dir = position - transform.position;
        dir.y = 0;
        Moving(dir.magnitude > 0.2f ? dir.normalized : Vector3.zero, mult);
    }

    /// <summary>
    /// Steps straight toward position (the nav agent's next point), at most this frame's speed.
    /// </summary>
    public void MoveToPositionNav(Vector3 position, float mult, float magnitude)
    {
        Vector3 dist = position - transform.position;
        dist.y = 0;
        float speed = MoveSpeed(mult * MoveSpeedRate);
        if (speed <= 0f)
            dist = Vector3.zero;
        TurnTo(dist);
        motor.MoveToPositionNav(dist.normalized * speed, dist);
        AnimationMove(dist.magnitude > 0.2f ? speed * 0.1f : 0f);
    }

    public void MoveToPositionVec(Vector3 vec, float mult)
    {
        TurnTo(vec);
        motor.MoveToPositionVec(vec * MoveSpeed(mult * MoveSpeedRate));
    }
    #endregion

    #region 攻击
    /// <summary>
    /// Refused while dead, stunned, in the bubble or in an avatar that cannot attack.
    /// </summary>
    public void Attack()
    {
        if (IsDead || attackFrozen || !bAvatarAttackable || (characterStatus && characterStatus.fatSwitch.isFatting))
            return;
        Attacking(transform.position, transform.rotation);
    }

    /// <summary>
    /// The energy-up form spins; the avatar's own animation is started by the override.
    /// </summary>
    [RPC]
    public virtual void Attacking(Vector3 position, Quaternion rotation)
    {
        if (bEnergyUpStatus && m_energy)
            m_energy.ChangeAttackState();
    }

    protected virtual void DoAttackApply()
    {
        GetComponent<CharacterAttack>().DoAttack();
    }

    protected virtual void DoAttackEnd()
    {
        GetComponent<CharacterAttack>().StartDamage();
    }

    public virtual void GotHit(float time)
    {
    }

    /// <summary>
    /// Sent by this character's bullets and blasts: pushes the struck target away.
    /// </summary>
    public void OnApplyHitBack(GameObject target)
    {
        if (!target || target == gameObject)
            return;
        Vector3 back = target.transform.position - transform.position;
        back.y = 0;
        CharacterController cc = target.GetComponent<CharacterController>();
        if (cc && back.magnitude > 0f)
            cc.Move(back.normalized * HitBackDistance);
    }

    public virtual void OnChangeWeapon(ItemInventory weapon)
    {
    }

    /// <summary>
    /// Sends an event to the skills of the current avatar.
    /// </summary>
    public void SendSkillEvent(NewSkillBase.eventTp etp, List<object> param)
    {
        foreach (NewSkillBase sb in NewSkillManager.GetInst().GetSkillBaseByTag(selfTag))
            sb.OnEvent(etp, param);
    }

    public virtual void NotifyAvatarDeath()
    {
        if (hasDeathNotify)
            return;
        hasDeathNotify = true;
        characterInventory.SendMessage("OnRestoreItems");
        foreach (NewSkillBase sb in NewSkillManager.GetInst().GetSkillBaseById(gameObject.GetInstanceID()))
            sb.OnDeath();
    }
    #endregion

    #region 变身
    public void AddSpecialAvatar(GameObject go)
    {
        specialAvatars.Add(go);
    }

    /// <summary>
    /// Swaps the active avatar out and the named special avatar in; the skills of the old avatar
    /// follow (or end), and the new avatar's skills get the Spell event of the swap-in cast.
    /// Without bForce, changing into the avatar already active does nothing.
    /// </summary>
    public bool TryChangeAvatar(string avatarName, bool bForce)
    {
        GameObject next = specialAvatars.Find(a => a && a.name == avatarName);
        if (IsDead || next == null || (next == activeSubAvatar && !bForce))
            return false;

        string oldTag = selfTag;
        SwapOutActive();
        activeSubAvatar = next;
        next.SetActive(true);
        next.GetComponent<SubAvatarManager>().OnAvatarSwapIn(gameObject);
        HandOverSkills(oldTag);
        SendSkillEvent(NewSkillBase.eventTp.Spell, null);
        return true;
    }

    public void ExitSpecailAvatar()
    {
        if (!activeSubAvatar)
            return;

        string oldTag = selfTag;
        SwapOutActive();
        activeSubAvatar = null;
        OnAvatarSwapIn(gameObject);
        bEnergyUpStatus = bCacheEnergyUpStatus;
        bCacheEnergyUpStatus = false;
        if (m_energy)
            m_energy.m_energying = bEnergyUpStatus;
        if (characterInventory.weapon)
            OnChangeWeapon(characterInventory.weapon);
        HandOverSkills(oldTag);
    }

    /// <summary>
    /// Leaving the default avatar remembers the energy-up form for the way back.
    /// </summary>
    private void SwapOutActive()
    {
        if (activeSubAvatar)
        {
            lastSwapOutAvatarName = activeSubAvatar.name;
            activeSubAvatar.GetComponent<SubAvatarManager>().OnAvatarSwapOut(gameObject);
            activeSubAvatar.SetActive(false);
        }
        else
        {
            lastSwapOutAvatarName = string.Empty;
            bCacheEnergyUpStatus = bEnergyUpStatus;
            OnAvatarSwapOut(gameObject);
            bEnergyUpStatus = false;
        }
    }

    private void HandOverSkills(string oldTag)
    {
        foreach (NewSkillBase sb in NewSkillManager.GetInst().GetSkillBaseByTag(oldTag))
            sb.OnSubAvatarDeactiveOrChange(gameObject.GetInstanceID(), subAvatarNM, subAvatarInstanceId);
    }

    /// <summary>
    /// The default avatar's own swap callbacks: show or hide its child.
    /// </summary>
    public virtual void OnAvatarSwapIn(GameObject go)
    {
        GameObject dft = FindChild(gameObject, defaultAvatarName);
        if (dft)
            dft.SetActive(true);
    }

    public virtual void OnAvatarSwapOut(GameObject go)
    {
        GameObject dft = FindChild(gameObject, defaultAvatarName);
        if (dft)
            dft.SetActive(false);
    }

    public static GameObject FindChild(GameObject go, string name)
    {
        foreach (Transform child in go.transform)
        {
            if (child.name == name)
                return child.gameObject;
            GameObject found = FindChild(child.gameObject, name);
            if (found)
                return found;
        }
        return null;
    }
    #endregion

    #region 泡泡与能量形态
    public void GoIntoBubble()
    {
        bFatStatus = true;
    }

    /// <summary>
    /// True when a special avatar comes back out of the bubble.
    /// </summary>
    public bool FromBubbleToSpecialAvatar()
    {
        bFatStatus = false;
        return activeSubAvatar;
    }

    public void FromBubbleToEnergyUp()
    {
        bFatStatus = false;
        bEnergyUpStatus = true;
    }

    public void FromBubbleToNormal()
    {
        bFatStatus = false;
        bEnergyUpStatus = false;
    }

    public void FromNormalToEnergyUp()
    {
        bEnergyUpStatus = true;
        if (activeSubAvatar)
            bCacheEnergyUpStatus = true;
    }

    public void FromEnergyUpToNormal()
    {
        bEnergyUpStatus = false;
        bCacheEnergyUpStatus = false;
    }
    #endregion
}
