/*
 * Drives a world-space head-up display that follows a character: HP bar, trap cooldown, combo lock
 * marker, weapon heat gauge, level-tagged name, candy counter with a growing backpack model, and a
 * timed speech bubble. Awake instantiates the HUD prefab and finds its child widgets by name.
 * Start fetches the character's components and, for Player and Enemy tags, polls UpdateCandy every
 * 0.2 seconds. LateUpdate refreshes the rest each frame. OnLockStateChange and SetBubbleInfo
 * switch the lock marker and bubble on, and LateUpdate switches them off under its own conditions.
 */
using UnityEngine;
using NorriLia;
using Lit.Unity;
public class CharacterHUD : LitBehaviour {

    /// <summary>
    /// GUI 皮肤
    /// </summary>
    public GUISkin Skin;

    public bool AlwayShow;

    public int HPOrigScale = 1;

    /// <summary>
    /// 用于 HUD 显示与角色的距离
    /// </summary>
    public float Distance = 40f;

    /// <summary>
    /// 血量条原始尺寸
    /// </summary>
    private int OrigWidth = 120;



    [Space]
    public int exp_candy = 1;
    [Space]
    public int scale_per = 1;
    public float scale_factor = 0.1f;
    public float max_scale = 2f;
    /// <summary>
    /// 背包的偏移位置
    /// </summary>
    public float offsetFactor = 0.02f;

    public float effect_scale_factor = 1.5f;
    public float scale_duration = 1f;

    private Vector3 backpack_old_scale = Vector3.one;
    private Vector3 backpack_old_pos = Vector3.zero;

    [Space]
    public float buuble_duration = 5f;
    [Space]
    public Color hpColor = Color.white;

    /// <summary>
    /// Starting at -1 makes the first UpdateCandy refresh the label unless Money is -1.
    /// </summary>
    private int curCandyCount = -1;
    private int tmpCandyCount = -1;


    private Vector3 infoOldPos = Vector3.zero;

    /// <summary>
    /// Set while the bubble is closed, so LateUpdate's timeout hides it only once per showing.
    /// </summary>
    bool bubbleClose = true;

    void Awake () {
        // The tiny local scale shrinks the prefab's UI pixel units to world size under this
        // character.
        if(m_hudPrefab) {
            m_hudObj = Instantiate (m_hudPrefab) as GameObject;
            m_hudObj.transform.parent = transform;
            m_hudObj.transform.localScale = new Vector3 (0.006f, 0.006f, 0.006f);

        }
        // These lookups go through m_hudObj, so the prefab must be assigned and must contain
        // children with exactly these names.
        m_name = m_hudObj.transform.Find ("Name").GetComponent<UILabel> ();
        m_hp = m_hudObj.transform.Find ("HP").GetComponent<UISprite> ();
        m_hpShadow = m_hudObj.transform.Find ("HP2").GetComponent<UISprite> ();
        m_hpBackground = m_hudObj.transform.Find ("HP3").GetComponent<UISprite> ();

        m_cd = m_hudObj.transform.Find ("CD").GetComponent<UISprite> ();
        m_cdBG = m_hudObj.transform.Find ("CD_Bg").gameObject;
        m_medal = m_hudObj.transform.Find ("Medal").GetComponent<UITexture> ();
        combos = m_hudObj.transform.Find ("Combos").gameObject;
        m_combosForeground = combos.transform.Find ("Foreground").GetComponent<UISprite> ();
        weaponHot = m_hudObj.transform.Find ("WeaponHot").gameObject;
        m_weaponHotForeground = weaponHot.transform.Find ("Foreground").GetComponent<UISprite> ();
        m_fury = m_hudObj.transform.Find ("Fury").GetComponent<UISprite> ();
        state = m_hudObj.transform.Find ("State").GetComponent<UILabel> ();

        m_hpSlider = m_hudObj.transform.Find ("HPSlider").GetComponent<UISlider> ();


        m_hpSprite = m_hp;
        m_bgSprite = m_hpSlider.backgroundWidget as UISprite;

        OrigWidth = m_hpSprite.width;
        // The HP bar is sized in quarters of its authored width; a 120-wide sprite gives steps of
        // 30.
        OrigPerWidth = OrigWidth / 4;


        candy_root = m_hudObj.transform;
        candy_icon = candy_root.Find("s_icon").GetComponent<UISprite>();
        candy_amount = candy_icon.transform.Find("l_amount").GetComponent<UILabel>();

        bubble_root = m_hudObj.transform.Find("text_bubble").gameObject;
        bubble_text = bubble_root.transform.Find("l_info").GetComponent<UILabel>();
        oldWidth = bubble_text.width;

    

        infoOldPos = bubble_text.transform.localPosition;

        // backpack is found only under a child named "player"; TrrigerBackpack needs it, so HUDs
        // that show candy need that child.
        Transform backpackTrans = this.transform.Find("player");
        if(backpackTrans != null) {
            backpack = backpackTrans.transform.Find ("enemy_bot_gashapon_frame_1");
            backpack_old_scale = backpack.transform.localScale;
            backpack_old_pos = backpack.transform.localPosition;
        }

        hpSprite = m_hudObj.transform.Find("HP").GetComponent<UISprite>();
        hpSprite.color = hpColor;

        cast = GetComponent<CharacterCast>();
    }
    private CharacterStatus character;
    private GameObject m_hudObj;
    private CharacterSystem system;
    public GameObject m_hudPrefab;
    public UILabel m_name;
    public UISprite m_hp;

    [HideInInspector]
    public UISprite m_hpShadow;

    [HideInInspector]
    public UISprite m_hpBackground;

    public UISprite m_cd;
    public UITexture m_medal;
    private UISprite m_combosForeground;
    private GameObject combos;
    private UISprite m_weaponHotForeground;
    private GameObject weaponHot;
    private UISprite m_fury;
    private UISprite m_hpSprite;

    private UISlider m_hpSlider;

    private UISprite m_bgSprite;
    public GameObject m_cdBG;

    private float m_rate;

    private int OrigPerWidth;

    public const float defaultMaxHP = 120;

    void Start() {
        if(gameObject.GetComponent<CharacterStatus>()) {
            character = gameObject.GetComponent<CharacterStatus>();
        }
        if(gameObject.GetComponent<CharacterSystem>()) {
            system = gameObject.GetComponent<CharacterSystem>();
        }
        m_name.text = character.Name;
        m_medal.gameObject.SetActive(false);
        // The cooldown starts visible only for a trap that is not tagged Monster and that either
        // has no player manager or shares the tag of the player's character. LateUpdate decides it
        // again each frame.
        if(!character.isTrap || gameObject.CompareTag("Monster") || (MainUI.Instance && MainUI.Instance.playerManager && !gameObject.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))) {
            m_cd.gameObject.SetActive(false);
            m_cdBG.SetActive(false);
        }

        uiCamera = UICamera.mainCamera;
        mainCamera = Camera.main;

        // Only Player- and Enemy-tagged characters show and poll a candy count.
        if(gameObject.CompareTag("Player") || gameObject.CompareTag("Enemy")) {
            RepeatEvery(0.2f, UpdateCandy, true);
            if(!candy_icon.gameObject.activeSelf) {
                candy_icon.gameObject.SetActive(true);
            }
        } else {
            if(candy_icon.gameObject.activeSelf) {
                candy_icon.gameObject.SetActive(false);
            }
        }
        
    }

    void LateUpdate() {


        if(m_hudObj && uiCamera) {

            // The HUD hides while the character is dead or the countdown is over, and reappears on
            // the first frame where neither holds.
            if((system != null && system.IsDead) || TimeCountdown.Instance.isOver) {
                m_hudObj.SetActive(false);
                return;
            }
            if(!m_hudObj.activeInHierarchy) {
                m_hudObj.SetActive(true);
            }
            m_fury.gameObject.SetActive(system != null && (system.activeSubAvatar || system.bEnergyUpStatus));

            //locate characterHud
            Vector3 pos = new Vector3(transform.position.x, (transform.position.y + 1f) + (0.2f),transform.position.z);
            // The HUD copies the camera's rotation so it always faces the view.
            m_hudObj.transform.position = pos;
            m_hudObj.transform.rotation = Camera.main.transform.rotation;
           

            // Example with a 120-wide sprite and HPOrigScale 1. HPmax 200 gives 6 quarters, width
            // 180 and x-scale 120/180 ≈ 0.67, so on screen the bar stays 120 wide. HPmax 20 gives
            // 1 quarter, width 30 and scale 4.
            int HPmax = character.HPmax / HPOrigScale;
            if(character.HPmax > 0) {
                int quarterNum = HPmax > OrigPerWidth ? (HPmax / OrigPerWidth) : 1;
                int barWidth = quarterNum * OrigPerWidth;

                SetHpSpriteWidthAndScale(barWidth, (OrigWidth * 1f) / barWidth);

                // HP and HPmax are integers, so the 1f factor keeps this from collapsing to 0
                // until HP is full.
                float value = 1f * character.HP / character.HPmax;


                SetHpBarSliderValue(value);
                // The shadow drains 0.5 per second toward the new value but never below it; a drop
                // from 1 to 0.6 trails for 0.8 seconds.
                m_hpShadow.fillAmount = Mathf.Max(m_hpShadow.fillAmount - Time.deltaTime * 0.5f,value);
            }


            //update hudInfo 
            if(character.isTrap && !cast.IsAI) {
                if(!m_cd.gameObject.activeInHierarchy) {
                    m_cd.gameObject.SetActive(true);
                }
                if(!m_cdBG.activeInHierarchy) { m_cdBG.gameObject.SetActive(true); }
                // Only a trap character not run by AI shows this. TrapCount is written straight
                // into fillAmount, which NGUI reads as 0 to 1.
                m_cd.fillAmount = character.TrapCount;
            } else {
                if(m_cd.gameObject.activeInHierarchy) {
                    m_cd.gameObject.SetActive(false);
                }
                if(m_cdBG.activeInHierarchy) { m_cdBG.gameObject.SetActive(false); }
            }

            PlayerManager player = MainUI.Instance.playerManager;
            if(player) {
                // Combo progress is read for the local player's instance ID, and the foreground
                // empties as it nears comboMax.
                int id = player.gameObject.GetInstanceID();
                float current = character.GetComboRecord(id);
                m_combosForeground.fillAmount = 1f - ((current * 1f) / character.comboMax);

                // Each check below only hides the marker: combo and delay both zero,
                // fatSwitch.isFatting set, the character dead, or this being the player's own HUD.
                // Only OnLockStateChange shows it.
                if(current == 0f && character.comboDelayCounter == 0f) {
                    ShowLock(false);
                }
                if(character.fatSwitch.isFatting) {
                    ShowLock(false);
                }
                if(system != null && system.IsDead) {
                    ShowLock(false);
                }
                if(player.gameObject == gameObject) {
                    ShowLock(false);
                }
            } else {
                ShowLock(false);
            }

            UpdateWeaponHotProgerss();
            if(gameObject.CompareTag("Enemy")) {
                int curLevel = GetComponent<CharacterStatus>().LEVEL;
                // The label is rebuilt only on a level change, as "Lv.3 " plus the name. lastLevel
                // starting at 0 makes any nonzero level write it once.
                if(curLevel != lastLevel) {
                    m_name.text = string.Format("Lv.{0} {1}", curLevel, character.Name);
                    lastLevel = curLevel;
                }
            }
        }

        // This timer runs outside the HUD block, so it keeps counting while the HUD is hidden.
        if(BubbleHintTime > 0) {
            BubbleHintTime -= Time.deltaTime;
        }

        if(BubbleHintTime <= 0 && !bubbleClose && bubble_root.activeSelf) {
            bubbleClose = true;
            bubble_root.SetActive(false);
        }
    }
    /// <summary>
    /// When Money changes, the label shows the new amount and pops. The backpack is rescaled with
    /// animation if Money grew since the last poll, and without animation otherwise.
    /// </summary>
    public void UpdateCandy() {
        CharacterInventory inventory = GetComponent<CharacterInventory>();
        if(inventory == null) {
            return;
        }
        if(curCandyCount != inventory.Money) {   
            tmpCandyCount = curCandyCount = inventory.Money;
            if(inventory.Money > curCandyCount) {
                curCandyCount++;
            } else {
                curCandyCount = inventory.Money;
            }

            candy_amount.text = curCandyCount.ToString();
            TrrigerCandyAnim();

            if(lastCandyCount < inventory.Money) {
                tmpCandyCount = inventory.Money;
                 TrrigerBackpack();
            } else {
                TrrigerBackpack(false);
            }
            tmpCandyCount = inventory.Money;
        }

        // Experience is the gain since the previous poll times exp_candy: 3 new candy with
        // exp_candy 1 gives 3. Because lastCandyCount starts at 0, candy held at the first poll
        // counts as gain.
        if(lastCandyCount < inventory.Money) {
            CharacterStatus status = GetComponent<CharacterStatus>();
            if(status != null) {
                status.AddExp((inventory.Money - lastCandyCount) * exp_candy);
            }
        }
        lastCandyCount = inventory.Money;
    }

    void TrrigerBackpack(bool isAnim = true) {
        // tmpCandyCount / scale_per is integer division. With scale_per 1 and scale_factor 0.1, 7
        // candy gives 1.7, and 10 or more is capped at max_scale 2.
        float scale_val = tmpCandyCount / scale_per * scale_factor + 1;
        if(scale_val > max_scale) {
            scale_val = max_scale;
        }
        backpack.localScale = backpack_old_scale * scale_val;
        // The model moves back on local z as it grows: scale 1.7 with offsetFactor 0.02 moves it
        // 0.014.
        backpack.localPosition = new Vector3(backpack_old_pos.x, backpack_old_pos.y, backpack_old_pos.z - (scale_val - 1) * offsetFactor);
        if(isAnim) {
            // iTween.Defaults is static, so isLocal also holds for later iTween calls. ScaleFrom
            // starts at effect_scale_factor times the new scale and shrinks back over
            // scale_duration.
            iTween.Defaults.isLocal = true;
            iTween.ScaleFrom(backpack.gameObject, backpack.localScale * effect_scale_factor, scale_duration);
        }
    }

    void TrrigerCandyAnim() {
        // Resetting the scale first makes a repeated trigger pop from rest size rather than from a
        // half-finished tween.
        candy_icon.transform.localScale = Vector3.one;
        iTween.ScaleFrom(candy_icon.gameObject, new Vector3(1.5f, 1.5f, 1f), 0.19f);
    }

    /// <summary>
    /// Shows the marker only when the attacker is the local player and this is not the player's own
    /// HUD. Refilling comboDelayCounter keeps LateUpdate's zero check from hiding the marker at
    /// once.
    /// </summary>
    public void OnLockStateChange(GameObject attacker) {
        PlayerManager player = MainUI.Instance.playerManager;
        if(!player || player.gameObject == gameObject) {
            ShowLock(false);
            return;
        }

        bool visible = attacker && attacker == player.gameObject;

        if(visible) {
            ShowLock(true);
            character.comboDelayCounter = character.comboDelay;
        }

        CharacterInventory inventory = player.inventory;
        ItemInventory weaponInventory = inventory.currentWeapon ? inventory.currentWeapon.GetComponent<ItemInventory>() : null;
        // With a single-aim weapon the previous target's marker is hidden, so only one target
        // stays marked. lastHitObj then moves to this character.
        if(player.lastHitObj && visible && player.lastHitObj != gameObject && weaponInventory && weaponInventory.singleAimIcon) {
            player.lastHitObj.GetComponent<CharacterHUD>().ShowLock(false);
        }

        if(visible) {
            player.lastHitObj = gameObject;
        }
    }

    public void ShowLock(bool visible) {
        combos.gameObject.SetActive(visible);
    }

    void UpdateWeaponHotProgerss() {
        PlayerManager player = MainUI.Instance.playerManager;
        // The heat gauge appears only on the local player's own HUD with a weapon equipped, and
        // hides while bWeaponUse is set.
        if(!player || player.Player != gameObject || !player.inventory.currentWeapon) {
            weaponHot.SetActive(false);
            return;
        }

        CharacterInventory inventory = player.inventory;
        ItemInventory weapon = inventory.currentWeapon.GetComponent<ItemInventory>();
        weaponHot.SetActive(!weapon.bWeaponUse);

        // Fill is the remaining heat headroom: hotValue 30 of 100 gives 0.7. A HuiXuanBiao weapon
        // always shows 0.
        m_weaponHotForeground.fillAmount = weapon as HuiXuanBiao ? 0f : 1f - (weapon.hotValue / weapon.maxHotValue);
    }

    void UpdateBloodProgress()
    {
        if (character.HPmax == 0 || character.HP > character.HPmax)
            return;

        int level = character.LEVEL;
        int blackBloodNum = (level / 3 + 1) - (level % 3 == 0 ? 1 : 0);
        int blackBloodOrigPreNum = character.HPmax / blackBloodNum;
        int curBloodNum = 1;

        int[] blackBloodPre = new int[blackBloodNum];
        for (int i = 0; i < blackBloodNum; i++)
        {
            if (i + 1 == blackBloodNum)
                blackBloodPre[i] = character.HPmax;
            else
                blackBloodPre[i] = (i + 1) * blackBloodOrigPreNum;

            if (character.HP > blackBloodPre[i])
                curBloodNum++;
        }

        if (curBloodNum == 1)
        {
            m_hpBackground.gameObject.SetActive(false);
            LevelEffect effect = GameManager.levelEffectConfig.GetLevelEffect(curBloodNum * 3);
            m_hp.color = effect.m_hpBarColor;
        }
        else
        {
            m_hpBackground.gameObject.SetActive(true);

            LevelEffect effect = GameManager.levelEffectConfig.GetLevelEffect(curBloodNum * 3);
            m_hp.color = effect.m_hpBarColor;

            effect = GameManager.levelEffectConfig.GetLevelEffect((curBloodNum - 1) * 3);
            m_hpBackground.color = effect.m_hpBarColor;
        }

        int hpValue = character.HP - (curBloodNum >= 2 ? blackBloodPre[curBloodNum - 2] : 0);
        m_hp.fillAmount = Util.Division(hpValue, blackBloodPre[curBloodNum - 1] - (curBloodNum >= 2 ? blackBloodPre[curBloodNum - 2] : 0));
        

        m_hpShadow.fillAmount = Mathf.Max(m_hpShadow.fillAmount - Time.fixedDeltaTime * 0.5f,m_hp.fillAmount);
    }

    /// <summary>
    /// Width and x-scale are set together so the bar keeps its on-screen length; see the quarter
    /// sizing in LateUpdate.
    /// </summary>
    private void SetHpSpriteWidthAndScale(float _width, float _scale) {
        m_hpSprite.width = (int)_width;
        m_hpSprite.transform.localScale = new Vector3(_scale,1,1);
    }

    private void SetHpBarSliderValue(float _value) {
        m_hpSlider.value = _value;
    }


    #region BubbleInfo

    private Camera uiCamera;
    private Camera mainCamera;

    [HideInInspector]
    public UILabel state;

    public Transform backpack;
    private Transform candy_root;
    private UISprite candy_icon;
    private UILabel candy_amount;

    private UILabel bubble_text;
    private GameObject bubble_root;

    private CharacterCast cast;
    private UISprite hpSprite;

    public void SetBubbleInfo(string info) {
        if(info == null) {
            info = string.Empty;
        }
        // Text under 7 characters resizes the label to fit. Longer text restores the width saved
        // in Awake and wraps, so the label grows in height. The position is reset each time.
        if(info.Length < 7) {
            bubble_text.overflowMethod = UILabel.Overflow.ResizeFreely;
        } else {
            bubble_text.width = oldWidth;
            bubble_text.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
        bubble_text.transform.localPosition = infoOldPos;
        bubble_text.text = info;

        ShowDialog(bubble_root, true, 0.3f);
    }

    /// <summary>
    /// Opens the bubble and restarts the timer at buuble_duration seconds; LateUpdate closes it
    /// when the timer runs out.
    /// </summary>
    public void ShowDialog(GameObject go, bool state, float duration) {
        bubbleClose = false;
        BubbleHintTime = buuble_duration;
        go.SetActive(true);      
    }

    private int lastLevel = 0;
    private int lastCandyCount = 0;
    private int oldWidth;
    /// <summary>
    /// Seconds left before LateUpdate closes the bubble.
    /// </summary>
    private float BubbleHintTime;

    #endregion

    #region For editor test

    [ContextMenu("TestDialogLong")]
    public void TestDialogLong() {
        SetBubbleInfo("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
    }

    #endregion
}
