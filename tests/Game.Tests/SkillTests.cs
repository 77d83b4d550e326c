/*
 * Checks forms and skills by feeding simulated input: keys I, J, L, R and T, the HUD skill button,
 * Fire1 and the movement axes. After each input it reads the avatar name, the skills listed in
 * NewSkillManager, buff buckets in BuffMgr and invincibility in DamageManager. Tap, Chase and
 * AttackBuff are shared helpers: a one-frame key press, per-frame steering toward a moving object,
 * and the summed attack buff. Each test starts a fresh arena and advances time only through
 * Engine.Run, so every assertion rests on the frame counts used. One test reuses PickupTests.Take
 * to gather candies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    static void Tap(KeyCode key, int frames)
    {
        // The key is held for exactly one frame and released before the wait, so it counts as a
        // single press.
        Input.SetKey(key, true); Engine.Run(1); Input.SetKey(key, false); Engine.Run(frames);
    }

    [Fact]
    public void KeyIChangesIntoEmelieshouWhoseSwapInFireArmorBurnsThoseInRange()
    {
        PlayerManager player = Arena.Start(30);
        Tap(KeyCode.I, 60);
        Assert.Equal("emelieshou", player.character.subAvatarNM);
        Assert.Equal("Bow", player.inventory.weapon.Name);
        FireArmor aura = Object.FindObjectOfType<FireArmor>();
        Assert.NotNull(aura);
        // The FireArmor is parented under the emelieshou object, so it belongs to the new form.
        Assert.Equal("emelieshou", aura.transform.parent.name);
    }

    // The HUD's skill button casts the form's skill: nothing in the normal form; as emelieshou MoFaDan,
    // whose bullet turns the bot in front into "ji".
    [Fact]
    public void TheSkillButtonCastsTheFormsSkillAtTheBotInFront()
    {
        PlayerManager player = Arena.Start(50 * 4);
        GameObject button = MainUI.Instance.m_skillButton.gameObject;
        UIEventListener.Press(button);
        Engine.Run(10);
        // In the normal form the button registers no skill under the character object's instance
        // id.
        Assert.Empty(NewSkillManager.GetInst().GetSkillBaseById(player.character.gameObject.GetInstanceID()));
        Tap(KeyCode.I, 60);
        CharacterSystem nav = Object.FindObjectsOfType<CharacterSystem>().First(c => c.characterStatus.Name == "Nav");
        // The player is placed 4 units behind Nav on the z axis, and the identity rotation faces
        // it along +z, so Nav is straight ahead.
        player.transform.position = nav.transform.position + new Vector3(0, 0, -4);
        player.transform.rotation = Quaternion.identity;
        UIEventListener.Press(button);
        Engine.Run(1);
        // One frame after the press a NewSkillShoot is registered for the player's character.
        Assert.Contains(NewSkillManager.GetInst().GetSkillBaseById(player.character.gameObject.GetInstanceID()), s => s is NewSkillShoot);
        Engine.Run(50);
        // Fifty frames later the bullet has hit and Nav's avatar has become "ji".
        Assert.Equal("ji", nav.subAvatarNM);
    }

    // MoFaDan cast in the normal form, as the Mage casts it: the "player" model's skill animation fires the
    // bullet at its cast event, and at its end event the skill lets its aim point go while the bullet flies on.
    [Fact]
    public void TheNormalFormsSkillAnimationEndReachesTheSkill()
    {
        PlayerManager player = Arena.Start(30);
        // The skill is chosen by MoFaDan's index in the template list.
        player.GetComponent<CharacterSkillManager>().skillId = NewSkillManager.GetInst().skillPrefabTemplate.FindIndex(s => s.name == "MoFaDan");
        player.transform.position = new Vector3(-55, 3, -55);
        player.transform.rotation = Quaternion.LookRotation(Vector3.left);
        UIEventListener.Press(MainUI.Instance.m_skillButton.gameObject);
        Engine.Run(35);
        MoFaDan bullet = Object.FindObjectOfType<MoFaDan>();
        Assert.NotNull(bullet);
        // At 35 frames the bullet exists and the skill still holds an aim point.
        Assert.NotNull(cacheSkill.targetPos);
        Engine.Run(25);
        Assert.True(bullet);
        // The bullet is still alive while the aim point has been cleared by the animation's end
        // event.
        Assert.Null(cacheSkill.targetPos);
    }

    // Nine quick candies speed the player up; changing form before the boost runs out ends the speed skill,
    // and its buff goes with it.
    [Fact]
    public void ChangingFormEndsTheCandySpeedBoostWithItsSkill()
    {
        PlayerManager player = Arena.Start(60);
        // The tag is read before the form change, since the skills and buffs are looked up by it
        // afterwards.
        string tag = player.character.selfTag;
        GameObject candy = player.GetComponent<CharacterDie>().candys[0];
        for (int i = 0; i < 9; i++) PickupTests.Take(candy, player);
        Assert.Equal(1.25f, player.character.speedMulFactor);
        Tap(KeyCode.J, 5);
        Assert.Empty(NewSkillManager.GetInst().GetSkillBaseByTag(tag).OfType<NewSkillSpeedPassive>());
        var bucket = BuffMgr.GetInst().GetBuffBucket(tag + BuffTargetDesc.speedPassive) as BuffBucketFloat;
        bool found = false;
        // A missing bucket is treated as a sum of zero, so the check passes whether the bucket was
        // removed or only emptied.
        Assert.Equal(0f, bucket == null ? 0f : bucket.GetValidVal(ref found, GetValEnum.Sum));
    }

    [Fact]
    public void TheSafeAreaShieldsThePlayerWhileInsideAndNotAfterLeaving()
    {
        PlayerManager player = Arena.Start(30);
        DamageManager dm = player.GetComponent<DamageManager>();
        // The y part is zeroed so that only horizontal axes steer toward SafeArea.
        Vector3 d = GameObject.Find("SafeArea").transform.position - player.transform.position; d.y = 0;
        Input.SetAxis("Horizontal", d.normalized.x); Input.SetAxis("Vertical", d.normalized.z);
        // The frame count treats the walking speed as 8 units a second at 50 frames a second, plus
        // 5 frames; 40 units away gives 255 frames.
        Engine.Run((int)(d.magnitude / 8 * 50) + 5);
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
        Engine.Run(10);
        Assert.True(dm.bInvincible);
        // The shield is a skill whose subTag starts with "SafeArea".
        Assert.Contains(NewSkillManager.GetInst().GetSkillBaseByTag(player.character.selfTag), s => s.subTag.StartsWith("SafeArea"));
        // Walking back the opposite way for 60 frames takes the player out of the area.
        Input.SetAxis("Horizontal", -d.normalized.x); Input.SetAxis("Vertical", -d.normalized.z);
        Engine.Run(60);
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
        Assert.False(dm.bInvincible);
        Assert.Empty(NewSkillManager.GetInst().GetSkillBaseByTag(player.character.selfTag));
    }

    [Fact]
    public void KeyLShutsThePlayerInTheIceBoxUntilItsFirstAttack()
    {
        PlayerManager player = Arena.Start(30);
        Tap(KeyCode.L, 60);
        Assert.Equal("yangmei", player.character.subAvatarNM);
        Assert.True(player.character.speedFrozen);
        Assert.True(player.GetComponent<DamageManager>().bInvincible);
        // Holding Fire1 for 40 frames makes the first attack, which ends the freeze and the
        // invincibility.
        Input.SetButton("Fire1", true); Engine.Run(40); Input.SetButton("Fire1", false);
        Assert.False(player.character.speedFrozen);
        Assert.False(player.GetComponent<DamageManager>().bInvincible);
    }

    [Fact]
    public void KeyRCastsTheGoldenBellAndKeyTEndsIt()
    {
        PlayerManager player = Arena.Start(30);
        DamageManager dm = player.GetComponent<DamageManager>();
        Tap(KeyCode.R, 5);
        Assert.True(dm.bInvincible);
        Tap(KeyCode.T, 5);
        Assert.False(dm.bInvincible);
        Assert.Empty(NewSkillManager.GetInst().GetSkillBaseByTag(player.character.selfTag));
    }

    [Fact]
    public void TheEnergyPotionSwapsInTheEnergyModelThatSpinsOnAttack()
    {
        PlayerManager player = Arena.Start(60);
        EnergyUpEffect eu = player.GetComponent<EnergyUpEffect>();
        // The centre potion is created and then moved onto the player so it is touched on the next
        // frames.
        GameObject potion = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoEnergy>().mps[0]);
        potion.transform.position = player.transform.position;
        Engine.Run(2);
        Assert.True(player.character.bEnergyUpStatus);
        Assert.True(eu.EnergyCharacter.activeSelf);
        Assert.False(eu.NormalCharacter.activeSelf);
        Input.SetAxis("Horizontal", 1); Engine.Run(10); Input.SetAxis("Horizontal", 0);
        Assert.True(eu.m_energyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        // Five frames of Fire1 put the energy model into SpinAttack.
        Input.SetButton("Fire1", true); Engine.Run(5); Input.SetButton("Fire1", false);
        Assert.True(eu.m_energyAnimator.GetCurrentAnimatorStateInfo(0).IsName("SpinAttack"));
        Engine.Run(40);
        Assert.Equal(1, player.GetComponent<CharacterAttack>().attackCount);
    }

    // Steers the player by the axes towards target for frames frames.
    static void Chase(PlayerManager player, GameObject target, int frames)
    {
        // The direction is worked out again every frame because the target may move.
        for (int i = 0; i < frames; i++)
        {
            Vector3 d = target.transform.position - player.transform.position;
            d.y = 0;
            // Within one unit the axes are set to zero instead of a normalized direction.
            d = d.magnitude > 1f ? d.normalized : Vector3.zero;
            Input.SetAxis("Horizontal", d.x); Input.SetAxis("Vertical", d.z);
            Engine.Run(1);
        }
        // The axes are reset so that later frames do not keep moving the player.
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
    }

    [Fact]
    public void TheFireArmorBubblesABotAndTouchingTheBubbleBurstsIt()
    {
        PlayerManager player = Arena.Start(500);
        Tap(KeyCode.I, 10);
        CharacterStatus bot = Object.FindObjectsOfType<CharacterStatus>().First(c => c.CompareTag("Enemy"));
        FatEffect fat = bot.GetComponent<FatEffect>();
        // Up to 40 rounds of 10 frames chase the first Enemy-tagged character until the armor
        // starts its fat state.
        for (int i = 0; i < 40 && !bot.fatSwitch.isFatting; i++) Chase(player, bot.gameObject, 10);
        Assert.True(bot.fatSwitch.isFatting);
        Assert.Equal(0, bot.HP);
        Assert.True(fat.Bubble.activeSelf);
        Assert.False(fat.C.activeSelf);
        // Chasing for 40 more frames touches the bubble, which leaves the bot dead.
        Chase(player, bot.gameObject, 40);
        Assert.True(bot.character.IsDead);
    }

    static float AttackBuff(PlayerManager player)
    {
        // The attack buff is kept in a bucket keyed by the character's selfTag plus attackBuf; a
        // missing bucket reads as 0.
        var bucket = BuffMgr.GetInst().GetBuffBucket(player.character.selfTag + BuffTargetDesc.attackBuf) as BuffBucketFloat;
        bool found = false;
        return bucket == null ? 0f : bucket.GetValidVal(ref found, GetValEnum.Sum);
    }

    [Fact]
    public void KeyJChangesIntoXiongdaWhoseEveryThirdAttackIsBuffed()
    {
        PlayerManager player = Arena.Start(30);
        CharacterAttack attack = player.GetComponent<CharacterAttack>();
        Tap(KeyCode.J, 5);
        Input.SetButton("Fire1", true);
        var counts = new List<int>();
        var buffedDuring = new List<int>();
        // Fire1 stays held for up to 400 frames, or until six attacks are counted.
        for (int i = 0; i < 400 && attack.attackCount < 6; i++)
        {
            Engine.Run(1);
            // Each attack count is recorded once, in the order it first appears.
            if (!counts.Contains(attack.attackCount)) counts.Add(attack.attackCount);
            // A count is recorded when the attack buff is positive while it stands.
            if (AttackBuff(player) > 0 && !buffedDuring.Contains(attack.attackCount)) buffedDuring.Add(attack.attackCount);
        }
        Input.SetButton("Fire1", false);
        // The count climbs from 0 to 6 without skipping a value.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, counts);
        // The buff is on while the count stands at 2 and at 5, that is, during the third and the
        // sixth attack.
        Assert.Equal(new[] { 2, 5 }, buffedDuring);
    }

    // Emelieshou holds a bow; xiongda holds no weapon.
    [Theory]
    [InlineData(KeyCode.I)] [InlineData(KeyCode.J)]
    public void DyingAsASpecialAvatarRemovesTheBodyAndTheDeathPanelBringsTheNormalFormBack(KeyCode key)
    {
        PlayerManager player = Arena.Start(30);
        Tap(key, 10);
        Input.SetAxis("Vertical", -1);   // off the south edge
        // The loop waits up to 600 frames for the player to walk off the edge and die.
        for (int i = 0; i < 600 && !player.character.IsDead; i++) Engine.Run(1);
        Input.SetAxis("Vertical", 0);
        Engine.Run(100);
        // The player object itself is destroyed, not only its model.
        Assert.False(player);
        Assert.Null(Object.FindObjectOfType<FireArmor>());
        // Choosing the first weapon on the death panel brings a new player in.
        UIEventListener.Press(MainUI.Instance.m_deadWeapons[0].gameObject);
        Engine.Run(2);
        // The new player is in the normal form.
        Assert.Equal("player", MainUI.Instance.playerManager.character.subAvatarNM);
    }
}
