/*
 * Drives a HUD experience bar and level label from the player's character status, polling it every
 * frame. Update first runs CheckLevel, which on a level change shows the level-up effect and
 * resets the bar to empty. It then runs UpdateExpSlider, which fills the bar a little at a time
 * toward EXP divided by the level's experience value. A level change also floats two hint labels:
 * an HP hint on lableCache[0] right away, and a weapon hint on lableCache[1] infoInterval later.
 * ShowInfo fades a label in, tweens it from startPos to its end point and hides it afterwards.
 */
using UnityEngine;
using Lit.Unity;

using System.Collections.Generic;

public class ExpController : LitBehaviour
{
    [Space]
    public Transform startPos;
    public Transform endPos_0;
    public Transform endPos_1;

    public float exp_speed = 0.06f;
    public float effect_speed = 0.1f;
    public float info_duration = 5f;
    public float info_fly_time = 0.5f;
    public float info_alpha_time = 0.5f;
    public float infoInterval = 0.2f;
    /// <summary>
    /// Must hold at least two labels, because Start reads index 0 (HP hint) and index 1 (weapon
    /// hint).
    /// </summary>
    public List<UILabel> lableCache = new List<UILabel>();

    GameObject levelup_effect;
    UISlider exp_slider;
    UILabel l_level;
    UISprite effectBg;
    int curLevel;
    /// <summary>
    /// The bar stops moving once it is within this distance below the target fill.
    /// </summary>
    float minDelta = 0.001f;
    void Start()
    {
        exp_slider = transform.Find("slider").GetComponent<UISlider>();
        l_level = transform.Find("l_level").GetComponent<UILabel>();
        effectBg = transform.Find("s_effect_bg").GetComponent<UISprite>();
        levelup_effect = transform.Find("WeaponLvUP").gameObject;
        // With empty text and 0.1 s times, each label hides again after 0.1 + 0.1 + 0.1 + 0.1 =
        // 0.4 s.
        ShowInfo(string.Empty,lableCache[0], startPos, endPos_0, .1f, .1f, .1f);
        ShowInfo(string.Empty, lableCache[1], startPos, endPos_1, .1f, .1f, .1f);
    }

    void Update()
    {
        CheckLevel();
        UpdateExpSlider();
    }

    void CheckLevel()
    {
        if (MainUI.Instance.playerManager == null) return;
        var status = MainUI.Instance.playerManager.characterStatus;
        if (status == null) return;
        // curLevel starts at 0, so the first frame with a status counts as a change.
        // OnLevelChange(0) then turns on the effect, but both hint methods return because the
        // level is not above 0.
        if (curLevel != status.LEVEL)
        {
            // Passes the old level, so the hints read that level's entries before curLevel is
            // updated.
            OnLevelChange(curLevel);
            l_level.text = "Lv." + status.LEVEL;
            curLevel = status.LEVEL;
            effectBg.fillAmount = 0f;
            exp_slider.value = 0f;
        }
    }

    void UpdateExpSlider()
    {
        if (MainUI.Instance.playerManager == null) return;
        var status = MainUI.Instance.playerManager.characterStatus;
        if (status == null) return;
        int cur = status.GetCurLevelExp();
        // A zero or negative value would break the division below, so the bar is left as it is.
        if (cur <= 0) return;
        float targetFill = (float)status.EXP / cur;
        // The bar only grows. If the target is below the current value, as it is just after a
        // reset, nothing changes until EXP catches up.
        if (targetFill - exp_slider.value < minDelta) return;

        // At exp_speed 0.06 the bar gains 0.06 per second, so filling from 0 to 0.5 takes about
        // 8.3 s. effectBg grows faster at 0.1 per second and so reaches the target first.
        float sliderFill = exp_slider.value + Time.deltaTime * exp_speed;
        float effectFill = effectBg.fillAmount + Time.deltaTime * effect_speed;
        effectBg.fillAmount = Mathf.Min(targetFill, effectFill);
        exp_slider.value = Mathf.Min(targetFill, sliderFill);
    }

    void OnLevelChange(int prevLevel)
    {
        PlayLevelUpEffect();

        ShowHPInfo(prevLevel);

        // Show Level Up Effect
        levelup_effect.SetActive(true);
        WaitFor(this.infoInterval, () =>
        {
            ShowWeaponInfo(prevLevel);
        });
    }

    void ShowHPInfo(int level)
    {
        var status = MainUI.Instance.playerManager.characterStatus;
        if (status == null) return;
        // Keeps level within 1 to levelExps.Count, the range GetHpHintInfo is called with.
        if (level <= 0 || level > status.levelExps.Count) return;
        string hpInfo = status.GetHpHintInfo(level);
        if(hpInfo != null && hpInfo != string.Empty)
        {
            ShowInfo(hpInfo, lableCache[0], startPos, endPos_0, info_alpha_time, info_duration, info_fly_time);
        }
    }

    void ShowWeaponInfo(int level)
    {
        if (MainUI.Instance.playerManager == null) return;
        var status = MainUI.Instance.playerManager.characterStatus;
        if (status == null) return;
        if (level <= 0 || level > status.levelExps.Count) return;

        var inv = MainUI.Instance.playerManager.GetComponent<CharacterInventory>();
        var weapon = inv.currentWeapon;
        if (weapon == null || weapon.GetComponent<ItemInventory>() == null) return;
        var item = weapon.GetComponent<ItemInventory>();

        string weaponInfo = null;
        // Only these three weapon types carry level text. Any other weapon leaves weaponInfo null,
        // and no label is shown.
        if(item is WeaponGun)
        {
            weaponInfo = GetWeaponInfo((item as WeaponGun).LevelArgs, item.Level);
        }
        else if( item is WeaponDuckGun)
        {
            weaponInfo = GetWeaponInfo((item as WeaponDuckGun).LevelArgs, item.Level);
        }
        else if(item is WeaponMineGun)
        {
            weaponInfo = GetWeaponInfo((item as WeaponMineGun).LevelArgs, item.Level);
        }
        if(weaponInfo != null && weaponInfo != string.Empty)
        {
            ShowInfo(weaponInfo, lableCache[1],startPos, endPos_1, info_alpha_time, info_duration, info_fly_time);
        }
    }
    string GetWeaponInfo(List<HandGunLevelArgs>  levelArgs, int level)
    {
        // Picks the entry by curLevel, 1-based, and returns null when curLevel is outside 1 to
        // Count.
        if (curLevel > levelArgs.Count || curLevel <= 0) return null;
        var levelArg = levelArgs[curLevel - 1];
        return levelArg.content;
    }
    string GetWeaponInfo(List<DuckGunLevelArgs> levelArgs, int level)
    {
        if (curLevel > levelArgs.Count || curLevel <= 0) return null;
        var levelArg = levelArgs[curLevel - 1];
        return levelArg.content;
    }
    string GetWeaponInfo(List<MineGunLevelArgs> levelArgs, int level)
    {
        if (curLevel > levelArgs.Count || curLevel <= 0) return null;
        var levelArg = levelArgs[curLevel - 1];
        return levelArg.content;
    }

    public void ShowInfo(
        string info, 
        UILabel target,
        Transform startPos, 
        Transform endPos, 
        float alphaTime, 
        float duration,
        float flyTime)
    {
        target.text = info;
        target.gameObject.SetActive(true);

        var tweenAlpha = TweenAlpha.Begin(target.gameObject, alphaTime, 1f);
        // Setting from after Begin makes every fade start fully transparent.
        tweenAlpha.from = 0f;
        target.transform.position = startPos.position;
        TweenPosition.Begin(target.gameObject, flyTime, endPos.position, true);

        // The label stays visible for the sum of the tween times plus duration and 0.1 s. With the
        // defaults that is 0.5 + 0.5 + 5 + 0.1 = 6.1 s.
        WaitFor(alphaTime + flyTime + duration + .1f, () =>
        {
            target.gameObject.SetActive(false);
        });
    }
    private void PlayLevelUpEffect()
    {
    }

    [ContextMenu("TestShoeHpInfo")]
    public void TestShoeHpInfo()
    {
        ShowHPInfo(2);
    }
}
