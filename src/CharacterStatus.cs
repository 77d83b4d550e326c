/*
 * Tracks one character's stats, level, experience, candy, combo and death, and recomputes the
 * derived values every frame. Update runs regeneration, death checks, level-ups and combo decay,
 * then StateCal rebuilds slip, HPmax, SPmax, damage and attack speed from the base values, the
 * candy money and the levelExps table. On the server or offline, ApplayDamage changes HP and
 * records the killer. The StateUpdate, DamageUpdate, Dead and Blocking RPCs copy that result to
 * the other peers. Dead hands experience to the recorded killer, opens the death UI for a
 * player-controlled character and may destroy the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterStatus : DamageManager
{
    public bool isTrap;
    public GameObject CandyPickupSFX;
    public GameObject Ghost;
    public GameObject DeadbodyModel;
    public GameObject ParticleObject;
    public GameObject LevelUpFx;
    public GameObject LevelUpFxRay;

    public Texture2D ThumbnailImage;
    public AudioClip[] SoundHit;
    public AudioClip[] SoundLaunch;
    public GameObject FloatingText;

    [HideInInspector]
    public float AttackSpeedInventory;
    [HideInInspector]
    public int ModelIndex;
    public int EXP;
    public int StatusPoint;
    public WeaponType PrimaryWeaponType;
    public GameObject Projectile;
    /// <summary>
    /// Last attacker that landed a hit while this peer held authority; GiveExpToKiller and the hit
    /// bubble in Update read it.
    /// </summary>
    private GameObject killer;
    /// <summary>
    /// Direction of the last authoritative hit; CopyTransformsRecurse pushes rigidbodies with a
    /// third of it.
    /// </summary>
    private Vector3 velocityDamage;
    private float lastRegen;
    public CharacterSystem character;
    private GameManager gameManager;
    public bool isMovingCandy;
    [HideInInspector]
    public GameObject ObjectOfAttack;
    public CharacterLevelEffect m_levelEffect;
    public FatEffect fatEffect;

    /// <summary>
    /// Bounds of the motor slip that StateCal picks: MaxSlip at or below MinCandy money, MinSlip at
    /// or above MaxCandy, and a log curve between them.
    /// </summary>
    public float MaxSlip = 16f;
    public float MinSlip = 2f;
    public int MaxCandy = 120;
    public int MinCandy = 20;

    public FatSwitch fatSwitch = new FatSwitch();
    public string Name = "Player";
    public int HP = 10;
    public int SP = 10;
    [HideInInspector]
    public int SPmax = 10;
    [HideInInspector]
    public int HPmax = 10;
    public int BaseHPmax = 10;
    public int BaseSPmax = 10;
    public int BaseDamage = 1;
    public int BaseDefend = 1;

    public float AttackSpeedMax = 1.5f;
    [HideInInspector]
    public float AttackSpeed = 0.2f;
    [HideInInspector]
    public int Damage = 2;
    [HideInInspector]
    public int Defend = 2;
    [HideInInspector]
    public int DamageInventory = 2;
    [HideInInspector]
    public int DefendInventory = 2;

    public int HPregen = 1;
    public int SPregen = 1;
    public int EXPgive = 2;
    public int LEVEL = 1;

    public int STR = 2;
    public int AGI = 2;
    public int INT = 2;

    public int STRPlus = 1;
    public int AGIPlus = 1;
    public int INTPlus = 1;

    public int EXPmax = 2;
    public int EXPPlus = 50;
    public int StatusPointPlus = 3;
    public float PrimaryWeaponDistance = 2.0f;
    public bool ForceSpeedAttackByAGI = true;
    public float AGIspeedForceMult = 0.02f;
    /// <summary>
    /// Seconds since the last candy pickup; once it reaches MinDeltaCandyTime, Update clears the
    /// pickup streak.
    /// </summary>
    private float MinPassTimeCandy = 0.0f;

    #region combo count
    public float TrapCount = 1f;
    public float TrapDecay = 0.3f;

    public float comboDefaultVal = 1.5f;
    public float comboMax = 10f;
    public float comboDelay = 3f;
    public float comboAttenuation = 0.5f;
    [HideInInspector]
    public float comboDelayCounter = 0f;
    /// <summary>
    /// Combo value per attacker, keyed by the attacker's instance ID. Entries are only zeroed by
    /// decay, never removed one at a time, and ResetComboRecords clears them all.
    /// </summary>
    public Dictionary<int, float> comboRecords = new Dictionary<int, float>();
    #endregion
    /// <summary>
    /// One entry per level, read at index LEVEL - 1, so LEVEL must stay between 1 and the entry
    /// count wherever it is indexed.
    /// </summary>
    [Space(10)]
    public List<LevelUpAttr> levelExps = new List<LevelUpAttr>();
   
   [Space(10)]
    public int CandyMaxHp = 2000;
    public int CandyMaxDamage = 200;
    public int CandyMinHp = 300;
    public int CandyMinDamage = 1;
    public int CandyAddHp = 10;
    public int CandyAddDamage = 1;
    public int CandySpeedCount = 9;
    /// <summary>
    /// Candies picked within the current streak; reaching CandySpeedCount triggers SpeedUp.
    /// </summary>
    private int CandyPickCount;
    public float MinDeltaCandyTime = 2.0f;
    private bool offlineMode;
    private bool hasLevelUp = false;
    private bool isLevelUpFx = false;

    /// <summary>
    /// Set by any positive hit from a non-null attacker, and cleared by Update damageFeelInterval
    /// seconds later.
    /// </summary>
    public bool inDamage = false;
    private float nextResetDamageState;
    private float damageFeelInterval = 2;


    /// <summary>
    /// Restarts the trap timer at 1; UpdateCharacterStatus lowers it by TrapDecay per second, so
    /// with 0.3 the trap ends after about 3.3 seconds.
    /// </summary>
    public void BeginTrap()
    {
        isTrap = true;
        TrapCount = 1;
    }

    #region 获得当前等级的经验值的上限
    /// <summary>
    /// Experience needed to leave the current level, or -1 when LEVEL is past the table.
    /// </summary>
    public int GetCurLevelExp()
    {
        int index = LEVEL - 1;
        if (index >= levelExps.Count)
        {
            return -1;
        }
        return levelExps[index].exp;
    }
    #endregion

    #region 获得某种攻击的combo记录
    public float GetComboRecord(int id)
    {
        if (comboRecords.ContainsKey(id))
        {
            return comboRecords[id];
        }
        return 0;
    }
    #endregion

    #region 相关信息
    public void AddExp(int count)
    {
        EXP += count;
    }

    /// <summary>
    /// Fully heals to the current level's table HP, which also becomes HPmax.
    /// </summary>
    public void ResetHP()
    {
        this.HPmax = levelExps[LEVEL - 1].Hp;
        this.HP = HPmax;
    }

    public void AddHP(int hp)
    {
        HP += hp;
        HP = Mathf.Clamp(HP, 0, HPmax);
    }

    /// <summary>
    /// Sums camera_length over the first level entries; level 3 adds entries 0, 1 and 2, and an
    /// out-of-range level gives 0.
    /// </summary>
    public float GetCameraAddLen(int level)
    {
        if (level <= 0 || level > levelExps.Count)
        {
            return 0;
        }
        float len = 0;
        for (int i = 0; i < level; i++)
        {
            len += levelExps[i].camera_length; 
        }
        return len;
    }

    /// <summary> 获得对应等级的信息提示 </summary>
    public string GetHpHintInfo(int level)
    {
        // Returns null for levels outside 1..levelExps.Count.
        if (level <= 0 || level > levelExps.Count)
        {
            return null;
        }
        return levelExps[level - 1].hpInfo;
    }

    public string GetWeaponHintInfo(int level)
    {
        if (level <= 0 || level > levelExps.Count)
        {
            return null;
        }
        return levelExps[level - 1].weaponInfo;
    }
    #endregion

    #region 相关效果
    /// <summary>
    /// Adds CandyAddDamage and CandyAddHp to the base values, capped at CandyMaxDamage and
    /// CandyMaxHp, and heals only by the HP gain that was kept.
    /// </summary>
    public void PickUpCandy()
    {
        BaseDamage += CandyAddDamage;
        var tempDamage = CandyAddDamage;
        if (BaseDamage > CandyMaxDamage)
        {
            // The gain actually kept; with CandyMaxDamage 200, BaseDamage 199 and a gain of 5,
            // tempDamage becomes 1.
            tempDamage -= BaseDamage - CandyMaxDamage;
            BaseDamage = CandyMaxDamage;
        } 

        BaseHPmax += CandyAddHp;
        var tempHp = CandyAddHp;
        if (BaseHPmax > CandyMaxHp)
        {
            tempHp -= BaseHPmax - CandyMaxHp;
            BaseHPmax = CandyMaxHp;
        }
        // HP is not clamped here; StateCal caps it at HPmax on the next Update, and that HPmax
        // comes from levelExps, not BaseHPmax.
        HP += tempHp;
        // Rescales the inventory between the candy damage bounds so it matches the new BaseDamage.
        character.characterInventory.ResetScale(CandyMaxDamage, CandyMinDamage, BaseDamage);

        CandyPickCount++;
        // Each pickup restarts the streak window.
        MinPassTimeCandy = 0;

        GameObject soundPlayer = GameObject.Instantiate(CandyPickupSFX,
                transform.position + new Vector3(0.0f, 0.3f, 0.0f), Quaternion.identity);
        soundPlayer.transform.parent = this.transform;

    }

    public void SpeedUp()
    {
        // Removes any earlier speed-passive buff under this character's tag before a new
        // SpeedPassive skill is generated and fired with the CandySpeed event.
        Singleton<BuffMgr>.GetInst().DelBuffBucket(character.selfTag + BuffTargetDesc.speedPassive);

        var cs = character;
        var skill = SingletonBehaviour<NewSkillManager>.GetInst().GenerateSkill("SpeedPassive",
            gameObject.GetInstanceID(),
            (cs == null) ? string.Empty : cs.subAvatarNM,
            (cs == null) ? -1 : cs.subAvatarInstanceId,
            "SpeedUp_Candy",
            MainUI.Instance.skillManage.Skills[(int)SKLTALENTTYPE.SpeedUp],
            MainUI.Instance.skillManage.GetSkillLevel((int)SKLTALENTTYPE.SpeedUp,1));
        skill.OnEvent(NewSkillBase.eventTp.CandySpeed);

            if (!character.cast.IsAI)
            {
                AudioController.Play("speedup");
            }

    }
    #endregion

    #region 初始化
    /// <summary>
    /// Needs CharacterSystem, its inventory and its motor on the same object, because StateCal
    /// reads all of them immediately.
    /// </summary>
    void Start()
    {
        character = gameObject.GetComponent<CharacterSystem>();
        StateCal();
        character.IsDead = false;
        fatEffect = gameObject.GetComponentInChildren<FatEffect>();
        // Records the starting base values as the candy minimums; CandyMinDamage becomes the lower
        // bound passed to ResetScale.
        CandyMinHp = BaseHPmax;
        CandyMinDamage = BaseDamage;
        gameManager = GameObject.FindObjectOfType<GameManager>();
    }
    #endregion

    #region combo过程
    private void ComboAttenuation()
    {
        // Copies the keys first so the values can be changed without altering the dictionary while
        // it is being enumerated. Each value falls by comboAttenuation per second and stops at 0.
        List<int> keys = new List<int>(comboRecords.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            comboRecords[keys[i]] -= comboAttenuation * Time.deltaTime;
            comboRecords[keys[i]] = Mathf.Max(0, comboRecords[keys[i]]);
        }
    }
    #endregion

    #region 状态计算
    /// <summary>
    /// Runs from Start and every Update, so any direct change to HP, SP or the base stats is
    /// corrected within a frame.
    /// </summary>
    private void StateCal()
    {
        float candyMoney = character.characterInventory.Money;
        float tempSlip = MaxSlip;

        if (candyMoney <= MinCandy)
        {
            tempSlip = MaxSlip;
        }
        else if (candyMoney >= MaxCandy)
        {
            tempSlip = MinSlip;
        }
        else
        {
            // Maps the money logarithmically so both ends meet the clamps. With the defaults, 20
            // money gives log2(8) - 3 = 0 and so 16, 120 gives 2, and 44 gives (5 - 3) * 14 / (3 -
            // log2(108)) + 16, about 8.5.
            tempSlip = (Mathf.Log(candyMoney - MinCandy + 8, 2) - 3) *
                  (MaxSlip - MinSlip) /
                  (3 - Mathf.Log(MaxCandy - MinCandy + 8, 2)) +
                  MaxSlip;
        }

        character.motor.Slip = tempSlip;

        // With BaseSPmax 10 and INT 2, SPmax is 16.
        SPmax = BaseSPmax + INT * 3;

        HPmax = levelExps[LEVEL - 1].Hp;
        // The flag set by LevelUp is consumed here, so the fat effect refresh and the level-up
        // sound happen once per level-up.
        if (hasLevelUp)
        {
            if (this.fatEffect != null)
            {
                this.fatEffect.OnChangeStep(this.HP, this.HPmax);
            }
            hasLevelUp = false;
            if (!character.cast.IsAI)
            {
                AudioController.Play("LevelUP");
            }
        }

        if (HP > HPmax)
            HP = HPmax;

        if (SP > SPmax)
            SP = SPmax;

        Damage = BaseDamage + DamageInventory;

        // With AttackSpeedInventory 0.5, AGI 10 and a multiplier of 0.02, the speed is 0.7. A
        // negative result becomes 0.01 and anything above AttackSpeedMax is cut to it.
        if (AttackSpeedInventory > 0f)
        {
            if (ForceSpeedAttackByAGI)
                AttackSpeed = AttackSpeedInventory + AGI * AGIspeedForceMult;
            else
                AttackSpeed = AttackSpeedInventory;
        }
        else if (ForceSpeedAttackByAGI)
            AttackSpeed = AGI * AGIspeedForceMult;
        else
            AttackSpeed = 0f;

        if (AttackSpeed < 0)
            AttackSpeed = 0.01f;

        if (AttackSpeed > AttackSpeedMax)
            AttackSpeed = AttackSpeedMax;

        if (character)
        {
            character.speedAttack = AttackSpeed;
        }
    }
    #endregion

    #region 角色逻辑思路与整合
    void Update()
    {
        // whether offline mode
        offlineMode = !Network.isServer && !Network.isClient;

        // A dead character skips everything below, including StateCal and combo decay.
        if (this.character.IsDead)
        {
            return;
        }

        // 和新版Map的碰撞区域
        if (transform.position.y <= -10.0f)
        {
            Dead();
        }

        // Checked before the timeout, so nine pickups, each within MinDeltaCandyTime of the one
        // before, trigger one SpeedUp and restart the count.
        if (CandyPickCount >= CandySpeedCount)
        {
            CandyPickCount = 0;
            SpeedUp();
        }
        MinPassTimeCandy += Time.deltaTime;
        if (MinPassTimeCandy >= MinDeltaCandyTime)
        {
            CandyPickCount = 0;
            MinPassTimeCandy = 0;
        }
        if (!character.IsDead)
        {
            if (Network.isServer || offlineMode)
            {
                // Runs at most once per second, and only on the server or offline. While fattening
                // it heals 5% of HPmax, truncated, so an HPmax of 10 heals nothing. SP overshoot
                // is clamped later in StateCal.
                if (Time.time - lastRegen >= 1.0f)
                {
                    lastRegen = Time.time;

                    if (fatSwitch.isFatting)
                    {
                        HP += (int)(HPmax * 0.05f);
                    }

                    if (fatEffect != null)
                    {
                        fatEffect.OnChangeStep(HP, HPmax);
                    }
                    SP += SPregen;
                }
                // A living character broadcasts its state every frame. At zero or below, HP is
                // pinned to 0, but the character only dies once the fat effect has been shown.
                if (HP > 0)
                {
                    UpdateCharacterStatus(RPCMode.All);
                }
                else
                {
                    HP = 0;
                    // Offline, Dead runs directly; online it is sent as a buffered RPC, so peers
                    // that join later also run it.
                    if (fatSwitch.hasShownFatSFX)
                    {
                        this.character.IsDead = true;

                        if (offlineMode)
                        {
                            Dead();
                        }
                        else
                        {
                            if (Network.isClient || Network.isServer)
                            {
                                if (GetComponent<NetworkView>())
                                    GetComponent<NetworkView>().RPC("Dead", RPCMode.AllBuffered);
                            }
                        }
                    }
                    else if (!Const.Inst.showHitInfo && killer && !killer.GetComponent<CharacterCast>().IsAI)
                    {
                        Const.Inst.showHitInfo = true;
                        GetComponent<CharacterHUD>().SetBubbleInfo("撞！");
                    }
                }
            }
            isLevelUpFx = false;
            // The range check matters because GetCurLevelExp returns -1 past the table, and any
            // EXP would pass an EXP >= -1 test; the table's last level is the top, so no level-up
            // leaves it. This allows at most one level-up per frame.
            if (LEVEL > 0 && LEVEL < levelExps.Count && EXP >= GetCurLevelExp())
            {
                LevelUp();
            }
        }
        StateCal();

        if (this.m_levelEffect != null)
        {
            m_levelEffect.onInz(this.LEVEL);    // 初始化, 1次
        }
        // Fattening wipes every combo record each frame; otherwise the records decay.
        if(fatSwitch.isFatting)
        {
            ResetComboRecords();
        }
        else
        {
            ComboAttenuation();
        }

        // 计数器减少
        comboDelayCounter = Mathf.Max(0, comboDelayCounter - Time.deltaTime);

        // Releases the hit state damageFeelInterval seconds after the last qualifying hit.
        if (Time.time > nextResetDamageState)
        {
            inDamage = false;
        }
    }

    /// <summary>
    /// Sends HP, SP, experience, level, attributes and damage to peers, but not HPmax. Because
    /// Update calls it only while HP is above 0, the trap timer only advances then.
    /// </summary>
    public void UpdateCharacterStatus(RPCMode mode)
    {
        if (!offlineMode)  
        {
            if (Network.isClient || Network.isServer)
            {
                if (GetComponent<NetworkView>())
                    GetComponent<NetworkView>().RPC("StateUpdate", mode, HP, SP, EXP, EXPmax, LEVEL, STR, AGI, INT, Damage);
            }

              
        }
        // The trap ends once TrapCount reaches 0, and the value is pinned there.
        if (isTrap)
        {
            TrapCount -= TrapDecay * Time.deltaTime;
            if (TrapCount <= 0)
            {
                isTrap = false;
                TrapCount = 0;
            }
        }
    }

    /// <summary>
    /// Overwrites the synced stats with the sender's values; the fat effect still uses this peer's
    /// own HPmax.
    /// </summary>
    [RPC]
    public void StateUpdate(int hp, int sp, int exp, int expmax, int level, int Ssrt, int Sagi, int Sint, int dm)
    {
        EXP = exp;
        EXPmax = expmax;
        HP = hp;
        SP = sp;
        LEVEL = level;
        STR = Ssrt;
        AGI = Sagi;
        INT = Sint;

        Damage = dm;

        if (fatEffect != null)
        {
            fatEffect.OnChangeStep(HP, HPmax);
        }
        if (this.m_levelEffect != null)
        {
            m_levelEffect.onInz(this.LEVEL);    // 初始化, 1次
        }
    }

    /// <summary>
    /// Copies only HP and SP from the sender and refreshes the fat effect.
    /// </summary>
    [RPC]
    public void DamageUpdate(int hp, int sp)
    {
        HP = hp;
        SP = sp;
        if (fatEffect != null)
        {
            fatEffect.OnChangeStep(HP, HPmax);
        }
    }
    #endregion

    #region EXP
    /// <summary>
    /// Adds experience and refreshes the bar. The level-up itself happens in a later Update.
    /// </summary>
    public void ApplayEXP(int expgot)
    {
        EXP += expgot;
        ResetExpLabel();
    }

    /// <summary>
    /// Updates the experience bar only when this object is the character held by the UI's player
    /// manager.
    /// </summary>
    public void ResetExpLabel()
    {
        if (MainUI.Instance && MainUI.Instance.playerManager)
        {
            if (MainUI.Instance.playerManager.character.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                MainUI.Instance.ExpValue.fillAmount = Util.Division(EXP, EXPmax) ;
            }
        }
    }

    /// <summary>
    /// ## Better call this method in server *not own character*.
    /// </summary>
    /// <param name="_status"></param>
    public void KillOne(CharacterStatus _status)
    {
        if (this.m_levelEffect)
        {
            m_levelEffect.onKillOne(_status);
        }
    }

    /// <summary>
    /// Spends one level's experience, raises HPmax and the weapon through EnhanceAttr, adds
    /// attribute, status and skill points, and flags the change for StateCal.
    /// </summary>
    public void LevelUp()
    {
        // Keeps the remainder: with 130 EXP and a level cost of 100, 30 carries over.
        EXP -= levelExps[LEVEL - 1].exp;
        EnhanceAttr(levelExps[LEVEL - 1]);
        ResetExpLabel();
        // Computed from LEVEL before the increment, so going from level 2 to 3 sets EXPmax to
        // EXPPlus * 2.
        EXPmax = EXPPlus * LEVEL;
        LEVEL++;
        //属性点 
        StatusPoint += StatusPointPlus;

        STR += STRPlus;
        AGI += AGIPlus;
        INT += INTPlus;

        hasLevelUp = true;

        CharacterSkillBase mSkill = this.gameObject.GetComponent<CharacterSkillBase>();
        if (mSkill != null)
        {
            mSkill.SkillPoint++;
        }

        // isLevelUpFx is cleared only in Update, so repeated calls within one frame spawn the
        // effects once.
        if (!isLevelUpFx)
        {
            // 升级特效
            if (LevelUpFx)
            {
                var levelUpFxNow = GameObject.Instantiate(LevelUpFx,
                   this.gameObject.transform.position, Quaternion.identity);
                levelUpFxNow.gameObject.transform.parent = this.gameObject.transform;

                if (LevelUpFxRay != null)
                {
                    var levelUpFxRayNow = GameObject.Instantiate(LevelUpFxRay,
                        this.gameObject.transform.position, Quaternion.identity);

                    levelUpFxRayNow.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                    levelUpFxRayNow.gameObject.transform.parent = this.gameObject.transform;
                }
            }
            isLevelUpFx = true;
        }

        if (this.m_levelEffect != null)
        {
            m_levelEffect.onLevelUp(this.LEVEL);
        }
    }

    /// <summary>
    /// Scales HP to the new HPmax while keeping the old ratio plus 0.3, then levels the current
    /// weapon.
    /// </summary>
    private void EnhanceAttr(LevelUpAttr levelUpAttr)
    {
        // HP 50 of 100 gives 0.8, so with a new HPmax of 200, HP becomes 160. Ratios above 1 are
        // left for StateCal to clamp.
        float hpFraction = (float)this.HP / this.HPmax + 0.3f;

        HPmax = levelUpAttr.Hp;

        HP = (int)(this.HPmax * hpFraction);

        CharacterInventory invent = this.GetComponent<CharacterInventory>();
        if (invent == null || invent.currentWeapon == null ||
            invent.currentWeapon.GetComponent<ItemInventory>() == null)
        {
            return;
        }
        // level up weapon
        var tmpWeapon = invent.currentWeapon.GetComponent<ItemInventory>();
        // Stops at the earlier return when there is no inventory, weapon or ItemInventory, so HP
        // still changes but the weapon does not.
        for (var i = 0 ; i < levelUpAttr.weaponLevel ; i++ )
        {
            tmpWeapon.WeaponLevelUp();
        }
    }
    #endregion

    /// <summary>
    /// Does nothing if there is no recorded killer or it has no CharacterStatus.
    /// </summary>
    public void GiveExpToKiller()
    {
        if (!killer)
        {
            return;
        }

        var killerStatus = killer.GetComponent<CharacterStatus>();
        if (!killerStatus)
        {
            return;
        }

        // The reward uses the victim's level: EXPgive 2 at level 5 gives 10.
        float exp = this.EXPgive * LEVEL;
        killerStatus.ApplayEXP((int)exp);
        killerStatus.KillOne(this);
    }

    /// <summary>
    /// Fires EnemyOnDeath on every skill registered under the attacker's tag.
    /// </summary>
    private void TriggerDeathEvent(GameObject attacker)
    {
        if (attacker == null)
        {
            return ;
        }

        // kill others skill
        var cs = attacker.GetComponent<CharacterSystem>();
        List<NewSkillBase> skills = SingletonBehaviour<NewSkillManager>.GetInst().GetSkillBaseByTag(cs.selfTag);
        foreach (NewSkillBase skill in skills)
        {
            skill.OnEvent(NewSkillBase.eventTp.EnemyOnDeath);
        }
    }

    /// <summary>
    /// Returns 0 when the character is invincible, the hit is blocked or HP is below 0. Otherwise
    /// it returns the damage raised to at least 1, on every peer, although only the server or an
    /// offline game changes HP.
    /// </summary>
    public override int ApplayDamage(int damage, Vector3 dirdamge, GameObject attacker)
    {
        if (damage > 0 && attacker != null)
        {
            inDamage = true;
            nextResetDamageState = damageFeelInterval + Time.time;
        }

        lastHitTime = Time.realtimeSinceStartup;

        int realDamage = 0;

        if (bInvincible)
        {
            return realDamage;
        }

        // A block costs ManaBlockCost SP and absorbs this hit. Without enough SP, blocking stops
        // and the hit lands.
        if (isBlocking)
        {
            if (SP >= this.ManaBlockCost)
            {
                AddFloatingText(transform.position, "Block!");
                SP -= this.ManaBlockCost;
            }
            else
            {
                isBlocking = false;
            }
        }

        // Either way blocking ends here, so one block covers one hit, and blocked hits leave combo
        // and fury untouched.
        if (HP < 0 || isBlocking)
        {
            if (isBlocking)
            {
                isBlocking = false;
            }
            return realDamage;
        }
        if (SoundHit != null && SoundHit.Length > 0)
        {
            int randomSound = UnityEngine.Random.Range(0, SoundHit.Length);
            if (SoundHit[randomSound] != null)
            {
                AudioSource.PlayClipAtPoint(SoundHit[randomSound], transform.position);
            }
        }

        if (character)
        {
            character.GotHit(1f);
        }

        // Zero or negative damage still takes 1 HP.
        int delta_hp = damage;
        if (delta_hp < 1)
            delta_hp = 1;

        // Only the authoritative side records the killer and the push direction and lowers HP;
        // clients learn the result through StateUpdate.
        if (Network.isServer || offlineMode)
        {
            killer = attacker;
            velocityDamage = dirdamge;
            HP -= delta_hp;
            TrrigerFallCandyd(delta_hp);

            if (fatEffect != null)
            {
                fatEffect.OnChangeStep(HP, HPmax);
            }

            // Fires only on the hit that crosses from positive HP to zero or below: HP 3 and
            // damage 5 leave -2, and -2 + 5 > 0.
            if (HP <= 0 && HP + delta_hp > 0)
            {
                TriggerDeathEvent(attacker);
            }
        }

        //refresh combo records
        RefreshComboRecords(attacker);

        // Combo records refresh on every peer.
        return delta_hp;
    }

    private void TrrigerFallCandyd(int damval)
    {
    }

    public void OnChangeStep()
    {
        if (fatEffect != null)
        {
            fatEffect.OnChangeStep(HP, HPmax);
        }
    }

    public override void AddParticle(Vector3 pos)
    {
        if (ParticleObject)
        {
            GameObject particleInstance = Instantiate(ParticleObject, pos, transform.rotation);
            Destroy(particleInstance, 1.0f);
        }
        base.AddParticle(pos);
    }

    public void AddFloatingText(Vector3 pos, string text)
    {
        if (FloatingText)
        {
            GameObject fTextObj = Instantiate(FloatingText, pos, transform.rotation);
            FloatingText fText = fTextObj.GetComponent<FloatingText>();
            if (fText)
            {
                fText.Text = text;
            }
            Destroy(fTextObj, 1.0f);
        }
    }

    /// <summary>
    /// Removes this view's buffered RPCs so later joiners don't replay them, then destroys the
    /// object after half a second.
    /// </summary>
    public void RemoveCharacter()
    {
        if (GetComponent<NetworkView>())
            Network.RemoveRPCs(GetComponent<NetworkView>().viewID);

        UnityEngine.Object.Destroy(this.gameObject, 0.5f);
    }

    /// <summary>
    /// For a player-controlled character, this first moves the camera to a ghost and opens the
    /// death UI. Then, for every character, it awards experience, optionally removes the object and
    /// saves the weapon and fury to PlayerPrefs.
    /// </summary>
    [RPC]
    public void Dead()
    {
        if (!character.cast.IsAI)
        {
            Vector3 deadSpot = new Vector3(4.38f, 5, 1.98f);
            Vector3 ghostPos = this.transform.position;

            RaycastHit hitInfo;
            // The ghost starts in place only when the ground below is tagged GroundCol; otherwise
            // it uses the fixed deadSpot.
            if(Physics.Raycast(this.transform.position, -Vector3.up,out hitInfo))
            {
                if (!hitInfo.collider.tag.Equals("GroundCol"))
                {
                    ghostPos = deadSpot;
                }
                else
                {
                    ghostPos = this.transform.position;
                }
            }
            else
            {
                ghostPos = deadSpot;
            }
            var ghost = NorriLia.SingletonMonoBehavior<NorriLia.ObjectPool>.Instance.GetGameObject(Ghost, ghostPos, Quaternion.identity);
            MainUI.Instance.pcc.Ghost = ghost.GetComponent<CharacterController>();
            MainUI.Instance.pcc.orbit.Target = ghost;

            MainUI.Instance.pcc.orbit.imageEffect.enabled = true;

            for (int i = 0; i < MainUI.Instance.m_weaponStars.Count; i++)
            {
                MainUI.Instance.m_weaponStars[i].gameObject.SetActive(false);
            }

            InitDeadFace();

            if (MainUI.Instance.furyBG.activeInHierarchy)
            {
                MainUI.Instance.furyBG.SetActive(false);
            }

            if (!AudioController.IsPlaying("bgm"))
            {
                AudioController.PlayMusic("bgm");
            }
        }

       
        // Runs for AI and player alike.
        AudioController.Play("HitBubble", transform.position, transform.parent);

        var cs = GetComponent<CharacterSystem>();
        if (cs != null)
        {
            cs.NotifyAvatarDeath();
        }

        if (character.m_energy)
            character.m_energy.OnEnergyUpEffect(false,false);
        character.IsDead = true;

        // & Only Player death, show "Dead" button.
        var avatarSystem = cs as CharacterSystemAvatar;
        // A character with an active sub-avatar skips the death screen and removal; everything
        // else gets both.
        if (avatarSystem == null || avatarSystem.activeSubAvatar == null)
        {
            CharacterDie characterDie = GetComponent<CharacterDie>();
            if (characterDie)
            {
                characterDie.OnDead();
            }
        }

        // Called before removal; Destroy is delayed by 0.5 seconds, so the killer lookup still
        // works.
        GiveExpToKiller();

        // & Only Player death, show "Dead" button.
        if (avatarSystem == null || avatarSystem.activeSubAvatar == null)
        {
            RemoveCharacter();
        }

        CharacterInventory characterInventory = GetComponent<CharacterInventory>();
        if (characterInventory)
        {
            // Keys use the object name, so characters sharing a name share saved values.
            string lastWeaponKey = this.gameObject.name + WeaponPrefsKey.LastWeaponName;
            string lastFuryKey = this.gameObject.name + WeaponPrefsKey.LastFuryValue;
            if (characterInventory.currentWeapon)
            {
                PlayerPrefs.SetString(lastWeaponKey, characterInventory.currentWeapon.name);
            }
            if (characterInventory)
            {
                PlayerPrefs.SetFloat(lastFuryKey, characterInventory.furyValue);
            }
        }
    }

    private void InitDeadFace()
    {
        List<MainUI.GunItem> gunItems = MainUI.Instance.m_gunItems;
        ItemCollector[] collectors = gameManager.itemManager.Items;
        int index = 0;
        // Assumes the random index array is no longer than gunItems; the highlighted slot defaults
        // to 0 when the current weapon is not among the choices or a weaponless avatar died.
        int[] weaponIndices = gameManager.GetRandomWeaponIndex();
        for (int i = 0; i < weaponIndices.Length; i++)
        {
            // Each choice is shown with its level-1 data, and its slot stores the collector index
            // used when saving the selection.
            ItemCollector itemCollector = collectors[weaponIndices[i]];
            ItemInventory itemInventory = itemCollector.ItemPrefab.GetComponent<ItemInventory>();
            WeaponLevelArgs levelLogic = itemInventory.GetLevelArgs(1);
            gunItems[i].name.text = itemInventory.Name;
            gunItems[i].level.text = "Lv.1";
            gunItems[i].image.spriteName = levelLogic.background.name;
            gunItems[i].index = weaponIndices[i];
            if (MainUI.Instance.playerManager.inventory.weapon && MainUI.Instance.playerManager.inventory.weapon.index == weaponIndices[i])
            {
                index = i;
            }
        }

        List<GameObject> deadSelects = MainUI.Instance.m_deadSelects;
        for (int i = 0; i < deadSelects.Count; i++)
        {
            deadSelects[i].SetActive(index == i);
        }

        MainUI.Instance.m_deadFace.SetActive(true);
        MainUI.Instance.levelExp.SetActive(false);
        // Saves the highlighted choice, which is slot 0 unless a match was found.
        PlayerPrefs.SetInt("PlayerSelectWeaponId", weaponIndices[index]);
    }

    /// <summary>
    /// Copies world position, rotation and local scale from src to dst, then recurses into the
    /// children that share a name with a src child. Any child rigidbody, matched or not, is pushed
    /// by a third of the last damage direction.
    /// </summary>
    public void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;
        dst.localScale = src.localScale;

        foreach (Transform child in dst)
        {
            // Match the transform with the same name
            var curChild = src.Find(child.name);
            if (child.GetComponent<Rigidbody>())
            {
                child.GetComponent<Rigidbody>().AddForce(velocityDamage / 3f);
            }
            if (curChild) CopyTransformsRecurse(curChild, child);
        }
    }

    #region Skill CallBack
    #region Block


    /// <summary>
    /// Offline it blocks directly; online it asks every peer through RPC, which needs a
    /// NetworkView.
    /// </summary>
    public void Block()
    {
        if (!Network.isClient && !Network.isServer)
        {
            Blocking(true);
        }
        else
        {
            GetComponent<NetworkView>().RPC("Blocking", RPCMode.All, true);
        }
    }

    /// <summary>
    /// Only starts a block when SP covers the cost and no block is active, so passing false while
    /// blocking changes nothing.
    /// </summary>
    [RPC]
    public void  Blocking(bool isblock)
    {
        if (SP >= ManaBlockCost && !this.isBlocking)
        {
            isBlocking = isblock;
        }
    }
 
    #endregion
    #endregion

    void OnGUI()
    {
    }

    #region combo辅助
    [HideInInspector]
    public bool isBlocking;
    /// <summary>
    /// Also called each Update while fattening.
    /// </summary>
    public void ResetComboRecords()
    {
        comboRecords.Clear();
    }
    #endregion

    #region Debug
    /// <summary>
    /// Runs the full level-up path from the inspector menu.
    /// </summary>
    [ContextMenu("TestLevelUp")]
    public void TestLevelUp()
    {
        LevelUp();
    }

    [ContextMenu("TestWeaponLevel")]
    public void TestWeaponLevel()
    {
        CharacterInventory invent = this.GetComponent<CharacterInventory>();
        if (invent == null || invent.currentWeapon == null ||
            invent.currentWeapon.GetComponent<ItemInventory>() == null)
        {
            return;
        }
        ItemInventory itemTest = invent.currentWeapon.GetComponent<ItemInventory>();
        Debug.Log(itemTest.Level);
    }
    #endregion

    
    /// <summary>
    /// SP spent per absorbed hit, and the minimum SP needed to start a block.
    /// </summary>
    public int ManaBlockCost = 5;
}
