/*
 * Base weapon component that tracks heat, fury and level. WeaponAttack adds heat, stores Owner and
 * its CharacterSystem, turns the owner toward the nearest target and computes bulletInitPos.
 * LogicUpdate cools the heat. Once the heat reaches maxHotValue, the weapon is locked until a
 * second cooling rate brings it back to zero. OnFury sets a real-time end point and schedules
 * onFurryEnd. WeaponLevelUp swaps the child "levelN" models and reloads SpeedAttack from
 * subclass-supplied args. LogicUpdate and OnFury read Owner or system, so WeaponAttack (or setting
 * Owner) must come first.
 */
using UnityEngine;
using System;

public class ItemInventory : MonoBehaviour
{
    #region Public * Visible
    public string Name = "Gun";
    public ParticleSystem sfx;  //子弹发射的粒子系统
    public int Damage;
    public int Defend;
    public WeaponType Type;
    public GameObject Missle;
    public int ItemEmbedSlotIndex;
    public AudioClip[] SoundHit;
    public AudioClip[] SoundLaunch;
    public bool PrimaryWeapon = false;
    public float ColloderSize = 0;
    public PrimaryWeaponType PrimaryType;
    [HideInInspector]
    public GameObject Owner;

    /// <summary>
    /// Current heat, kept between 0 and maxHotValue by the clamp in WeaponAttack and the floor in
    /// both cooldowns.
    /// </summary>
    [HideInInspector]
    [Header("Weapon Hot")]
    public float hotValue = 0;
    public float hotCoefficient;
    public float coolCoefficient;

    protected CharacterSystem system;
    protected GameObject target;
    #endregion

    #region Public * Hidden
    public float bullet_offset = .5f;//子弹、机关枪、发射起始位置偏移量
    public float Tween_scale_factor = 1.2f;  //子弹升级、改变大小的系数
    public float Tween_scale_duration = 1f;  //子弹升级、改变大小的时间
    public float MaxScale = 3.2f;//武器、子弹级别最大
    public float MinScale = 1.2f; //武器、子弹级别最小 发射粒子系统大小
    public float MaxSFXScale = 5.0f;
    public float MinSFXScale = 1.0f;

    public float Distance = 2.0f;//启动飞行距离 武器会发射子弹
    public float SpeedAttack = 1.0f;//进攻速度
    public float MoveSpeedRate = 1.0f;

    [HideInInspector]
    public int index;

    public float maxHotValue = 1;
    public FuryArgs furyArgs;
    [HideInInspector]
    public bool bWeaponUse = true;
    /// <summary>
    /// Cooling rate per second used only while the weapon is overheated (bWeaponUse false);
    /// coolCoefficient applies otherwise.
    /// </summary>
    public float coolCoefficient2 = 1f;

    /// <summary>
    /// Null outside fury; otherwise the realtimeSinceStartup value at which fury ends.
    /// </summary>
    private float? furyEndTime;
    private bool ignoreHotValue;

    protected Vector3 bulletInitPos = Vector3.zero;
    protected Quaternion originQ;

    [Header("Weapon Combos")]
    public float comboIncrement = 1f;
    public bool singleAimIcon = true;
    [Header("Weapon Detect")]
    public float weaponDetectAngle = 160f;
    public float weaponDetectDistance = 50f;
    #endregion

    #region Private
    /// <summary>
    /// Starts at 1; IsMaxLevel compares it with the subclass's LevelArgs count.
    /// </summary>
    protected int level = 1;
    #endregion

    public bool IsMaxHot
    {
        get
        {
            return hotValue >= maxHotValue;
        }
    }

    public int Level    {
        get    {
            return level;
        }
    }

    public bool bFury
    {
        get
        {
            // Uses real time, so Time.timeScale does not stretch or shrink the fury period.
            return furyEndTime != null && Time.realtimeSinceStartup < furyEndTime;
        }
    }

    public Action onFuryEnd;

    //冷却中，进行hot值的冷却计算
    private void Cooldown()
    {
        // Linear cooling per second; for example, coolCoefficient 0.5 takes heat from 1 to 0 in 2
        // seconds, then the floor holds it at 0.
        hotValue -= coolCoefficient * Time.deltaTime;
        hotValue = Mathf.Max(hotValue, 0);
    }

    public virtual void LogicUpdate()
    {
        // system is resolved lazily from Owner, so Owner must be set before the first update.
        if (!system)
        {
            system = Owner.GetComponent<CharacterSystem>();
        }

        // Outside fury this clears the end time and flag and hides the effect on every update, not
        // only once when fury expires.
        if (!bFury)
        {
            furyEndTime = null;
            ignoreHotValue = false;
            if (system.furryEffect)
            {
                system.furryEffect.SetActive(false);
            }
        }

        // Overheating locks the weapon. bWeaponUse stays false until Cooldown2 reaches 0, even
        // after the heat falls below the maximum; with maxHotValue 1 and coolCoefficient2 0.25,
        // the lock lasts 4 seconds.
        if (IsMaxHot)
        {
            bWeaponUse = false;
        }

        if (bWeaponUse)
        {
            Cooldown();
        }
        else
        {
            Cooldown2();
            bWeaponUse = (hotValue <= 0);
        }
    }

    void Cooldown2()
    {
        hotValue -= coolCoefficient2 * Time.deltaTime;
        hotValue = Mathf.Max(hotValue, 0);
    }

    public virtual void WeaponAttack(GameObject owner)
    {
        if (!ignoreHotValue)
        {
            // Each shot adds a fixed amount; with hotCoefficient 0.2 and maxHotValue 1, five shots
            // with no cooling in between reach IsMaxHot.
            hotValue += hotCoefficient;
            hotValue = Mathf.Min(hotValue, maxHotValue);
        }

        Owner = owner;
        originQ = owner.transform.rotation;

        system = owner.GetComponent<CharacterSystem>();

        target = SearchAttackTarget();
        if (target)
        {
            // The owner turns to face the target so that its forward vector, used for
            // bulletInitPos, points at it.
            owner.transform.LookAt(target.transform);
        }

        // Spawn point lies bullet_offset units ahead of the owner and ColloderSize units up;
        // offset 0.5 and ColloderSize 1 give position + 0.5·forward + (0,1,0).
        bulletInitPos = owner.transform.position + owner.transform.forward.normalized * bullet_offset
                        + new Vector3(0, ColloderSize, 0);
    }

    protected virtual GameObject SearchAttackTarget()
    {
        CharacterCast castTarget = null;
        // Non-AI owners search with GetNearestCharacter and AI owners with GetNearestPlayer, both
        // limited by weaponDetectAngle and weaponDetectDistance.
        if (!system.cast.IsAI)
        {
            castTarget = CharacterArray.GetNearestCharacter(system.gameObject, weaponDetectAngle, weaponDetectDistance);
        }
        else
        {
            castTarget = CharacterArray.GetNearestPlayer(system.gameObject, weaponDetectAngle, weaponDetectDistance);
        }

        return castTarget ? castTarget.m_object : null;
    }

    public virtual void WeaponLevelUp()
    {
        if (IsMaxLevel())
        {
            return;
        }

        int oldLv = level;
        level += 1;

        if (transform)
        {
            // Child objects named "level1", "level2" and so on hold each level's model. The new
            // level's child is looked up only when the old one exists.
            Transform levelOld = transform.Find("level" + oldLv);
            if (levelOld)
            {
                levelOld.gameObject.SetActive(false);
                levelOld = transform.Find("level" + level); //显示当前等级的武器
                levelOld.gameObject.SetActive(true);
            }
        }

        ChangeAttackSpeed();
    }

    void ChangeAttackSpeed()
    {
        // During fury the fury args take precedence; the base class returns null for both, so
        // SpeedAttack is left unchanged.
        WeaponLevelArgs args = bFury ? GetFuryArgs() : GetLevelArgs(level);
        if (args != null)
        {
            SpeedAttack = args.attackSpeed;
        }
    }

    //设置子弹的初始级别--设置子弹的大小
    public void ResetScale(int MaxDamage, int MinDamage, int CurDamage)
    {
        // With MaxScale 3.2, MinScale 1.2, damage range 0..100 and CurDamage 50, scale = 2/100*50 +
        // 1.2 = 2.2.
        float scale = (MaxScale - MinScale) * 1 / (MaxDamage - MinDamage) * (CurDamage - MinDamage) + MinScale;
        transform.localScale = new Vector3(scale, scale, scale);

        //设置子弹发射粒子系统的大小
        float sfxSize = (MaxSFXScale - MinSFXScale) * 1 / (MaxDamage - MinDamage) * (CurDamage - MinDamage) + MinSFXScale;
        if (sfx)
        {
            sfx.startSize = sfxSize;
        }

        //大小变化的动画效果
        iTween.Defaults.isLocal = true;
        iTween.ScaleFrom(gameObject, transform.localScale * Tween_scale_factor, Tween_scale_duration);
    }
    public bool IsMaxLevel()
    {
        // The maximum is the LevelArgs count of whichever of the three gun subclasses this is. For
        // any other weapon it stays 0, and because level starts at 1 and only rises, such weapons
        // never report max level.
        int max = 0;
        WeaponGun g = this as WeaponGun;
        if (g)
        {
            max = g.LevelArgs.Count;
        }
        WeaponMineGun mg = this as WeaponMineGun;
        if (mg)
        {
            max = mg.LevelArgs.Count;
        }
        WeaponDuckGun dg = this as WeaponDuckGun;
        if (dg)
        {
            max = dg.LevelArgs.Count;
        }
        return max == level;
    }

    public virtual void OnFury()
    {
        if (system.furryEffect)
        {
            system.furryEffect.SetActive(true);
        }

        // system must already be set, by WeaponAttack or LogicUpdate, before fury can start.
        ignoreHotValue = furyArgs.ignoreHotValue;
        furyEndTime = Time.realtimeSinceStartup + furyArgs.duration;
        // Invoke calls onFurryEnd by its method name after the fury duration.
        Invoke("onFurryEnd", furyArgs.duration);
    }

    /// <summary>
    /// For a player's weapon this restores the "bgm" music and hides the fury background; for an AI
    /// weapon it raises onFuryEnd instead.
    /// </summary>
    public void onFurryEnd()
    {
        if (!system.cast.IsAI)
        {
            AudioController.PlayMusic("bgm");
            MainUI.Instance.furyBG.SetActive(false);
        }
        else
        {
            if (onFuryEnd != null)
            {
                onFuryEnd();
            }
        }
    }

    /// <summary>
    /// Weapons with levels override both of these; the others have no level args (null).
    /// </summary>
    public virtual WeaponLevelArgs GetLevelArgs(int? lv = null)
    {
        return null;
    }

    public virtual WeaponLevelArgs GetFuryArgs()
    {
        return null;
    }
}
