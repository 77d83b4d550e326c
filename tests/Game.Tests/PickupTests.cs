/*
 * Checks each pickup in the arena by driving frames with Engine.Run: candies, the candy tree,
 * gold, hearts, floor items, weapon stars, monster and centre drops, experience candies and
 * respawn points. Most tests start a fresh arena, move the player's transform onto a pickup,
 * advance a counted number of frames, then assert inventory, status, HUD or pool state. Drop and
 * Take share the dropping path: Drop pulls an instance from ObjectPool above the player, and Take
 * lets it land, steps the player onto it and waits. Take is internal so other test classes can
 * reuse it. Used pooled pickups are expected to be deactivated rather than destroyed.
 */
using System.Linq;
using NorriLia;
using UnityEngine;
using Xunit;

public class PickupTests
{
    // Drops a pooled pickup over the player, as CandyBox and the death drops do.
    static GameObject Drop(GameObject prefab, PlayerManager p)
    {
        // The pickup appears two units above the player's position, so it has room to fall before
        // it is touched.
        return ObjectPool.Instance.GetGameObject(prefab, p.transform.position + Vector3.up * 2, Quaternion.identity, false);
    }

    // Drops a pickup over the player, lets it land, and steps the player onto it.
    internal static GameObject Take(GameObject prefab, PlayerManager p, int frames = 3)
    {
        var drop = Drop(prefab, p);
        // Forty frames let the dropped pickup fall and settle before the player is moved.
        Engine.Run(40);
        // Only x and z are taken from the drop; the player keeps its own height, so it stays on
        // the floor instead of being lifted to the pickup.
        p.transform.position = new Vector3(drop.transform.position.x, p.transform.position.y, drop.transform.position.z);
        // Callers pass a larger count, such as 20, when the pickup's effect needs more frames to
        // show, as with a level-up.
        Engine.Run(frames);
        return drop;
    }

    /// <summary>
    /// Without the include-inactive flag this finds only active candies, so pooled, deactivated
    /// ones are not counted.
    /// </summary>
    static CandyPickup[] Candies() { return Object.FindObjectsOfType<CandyPickup>(); }

    [Fact]
    public void CandyArcsDownAndFeedsThePlayerThenGoesBackToThePool()
    {
        PlayerManager p = Arena.Start(60);
        CharacterStatus s = p.characterStatus;
        // The damage is read before the pickup so that the rise by CandyAddDamage can be checked.
        int damage = s.BaseDamage;
        var candy = Take(p.GetComponent<CharacterDie>().candys[0], p);
        Assert.Equal(1, p.inventory.Money);
        Assert.Equal(damage + s.CandyAddDamage, s.BaseDamage);
        Assert.Equal(p.inventory.PerFuryValue, p.inventory.furyValue);
        Assert.False(candy.activeSelf);
    }

    [Fact]
    public void TheCandyTreeFillsWhileThePlayerStandsInItThenDropsItsCandy()
    {
        PlayerManager p = Arena.Start(60);
        CandyBox tree = Object.FindObjectOfType<CandyBox>();
        // A range lookup of radius 1 at the tree's own position must find this same tree in
        // ComestibleManager.
        Assert.Same(tree, SingletonBehaviour<ComestibleManager>.GetInst().GetRangeTree(tree.transform.position, 1));
        p.transform.position = tree.transform.position;
        Engine.Run(10);
        Assert.Equal("稍等一会，树上的糖果会掉落下来!", p.GetComponentsInChildren<UILabel>(true).First(l => l.name == "l_info").text);
        // Standing in the ring only starts the fill; no candy is out yet after 10 frames.
        Assert.Empty(Candies());
        // After 520 more frames every one of the tree's CandyCount candies is active.
        Engine.Run(520);
        Assert.Equal(tree.CandyCount, Candies().Length);
    }

    // A bot dying in the ring is destroyed inside it: as in Unity, the ring gets no trigger exit for it.
    [Fact]
    public void ABotThatDiesInTheCandyTreesRingLeavesItWithoutAnError()
    {
        Arena.Start(60);
        CandyBox tree = Object.FindObjectOfType<CandyBox>();
        // The bot is created on the tree's position, so it starts inside the ring.
        GameObject bot = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoMP>().mps[0], tree.transform.position, Quaternion.identity);
        // Two frames let the ring register the bot before it dies.
        Engine.Run(2);
        // Arena.Logged gathers the log text written while the action runs, so it can be searched
        // afterwards.
        string log = Arena.Logged(() =>
        {
            bot.GetComponent<CharacterStatus>().Dead();
            Engine.Run(150);
        });
        // The destroyed bot compares as false through Unity's object bool conversion.
        Assert.False(bot);
        Assert.DoesNotContain("CandyBox", log);
    }

    [Fact]
    public void TheGoldBagFliesToTheMoneyLabelAndCoinsPayAndComeBack()
    {
        PlayerManager p = Arena.Start(60);
        GoldPickup bag = Object.FindObjectOfType<GoldPickup>();
        p.transform.position = bag.transform.position;
        // Three frames are enough to touch the bag but not for its flight to end.
        Engine.Run(3);
        Assert.Equal(0, p.inventory.Money);                  // flying to the HUD's money
        Engine.Run(60);
        Assert.Equal(bag.Gold, p.inventory.Money);

        GoldMp coin = GameObject.Find("Floor").GetComponentInChildren<GoldMp>();
        p.transform.position = coin.transform.position;
        Engine.Run(3);
        Assert.Equal(bag.Gold + coin.m_value, p.inventory.Money);
        // The coin is switched off, not destroyed, so its creator can switch it back on.
        Assert.False(coin.gameObject.activeSelf);
        // The player steps 5 units along z, off the coin's spot, so the coin is not taken again
        // the moment it reappears.
        p.transform.position += new Vector3(0, 0, 5);
        // TickTime is turned into frames at 50 a second, with 10 frames to spare; a TickTime of 10
        // gives 510 frames.
        Engine.Run((int)(coin.creator.TickTime * 50) + 10);  // its GoldCreator's tick
        Assert.True(coin.gameObject.activeSelf);
    }

    [Fact]
    public void AHeartHealsAndItsCreatorSwitchesItBackOn()
    {
        PlayerManager p = Arena.Start(60);
        CharacterStatus s = p.characterStatus;
        HeartMp heart = Object.FindObjectOfType<HeartMp>();
        s.HP = 50;
        p.transform.position = heart.transform.position;
        Engine.Run(3);
        // The heal is a fraction of HPmax, cut to an int, plus the flat HPheal of the heart's SFX
        // potion; with HPmax 200 and m_value 0.25 that is 50 + 50 + HPheal.
        Assert.Equal(50 + (int)(s.HPmax * heart.m_value) + heart.SFX.GetComponent<PotionHealing>().HPheal, s.HP);
        Assert.False(heart.gameObject.activeSelf);
        p.transform.position += new Vector3(0, 0, 5);
        Engine.Run(770);                                     // its HeartCreator's TickTime
        Assert.True(heart.gameObject.activeSelf);
    }

    [Fact]
    public void FloorItemAndWeaponFlyToTheWeaponSlotThenGoToTheInventoryUnequipped()
    {
        PlayerManager p = Arena.Start(60);
        // Each pair is the name of a child under Floor and the item Index that it should add to
        // the inventory.
        foreach (var (drop, index) in new[] { ("ItemDrop", 4), ("DuckGunDrop", 1) })
        {
            GameObject d = GameObject.Find("Floor").transform.Find(drop).gameObject;
            p.transform.position = d.transform.position;
            Engine.Run(3);
            // After three frames the drop sits on MainUI's Center position, on its way to the HUD.
            Assert.Equal(MainUI.Instance.Center.transform.position, d.transform.position);
            Assert.DoesNotContain(p.inventory.Items, i => i.Index == index);
            Engine.Run(60);
            Assert.Contains(p.inventory.Items, i => i.Index == index);
            // Floor drops are destroyed once banked, not returned to the pool.
            Assert.False(d);
        }
        // The weapon picked up goes to the inventory only; the equipped weapon is still the one
        // named "Gun".
        Assert.Equal("Gun", p.inventory.weapon.Name);
    }

    [Fact]
    public void ThreeWeaponStarsLevelTheWeaponUp()
    {
        PlayerManager p = Arena.Start(60);
        var stars = Object.FindObjectsOfType<PickupWeaponStar>().ToList();
        // One more star is made by cloning the first star's parent object, so the loop has one
        // more star than the scene.
        stars.Add(Object.Instantiate(stars[0].transform.parent.gameObject, new Vector3(0, 3, 12), Quaternion.identity).GetComponentInChildren<PickupWeaponStar>());
        foreach (var star in stars)
        {
            p.transform.position = star.transform.position;
            Engine.Run(120);
        }
        // The stars level the weapon up once, reset the star counter to zero, and show the
        // level-up particle system.
        Assert.Equal(2, p.inventory.weapon.Level);
        Assert.Equal(0, p.inventory.currentWeaponStars);
        Assert.True(MainUI.Instance.m_weaponLvUpPS.gameObject.activeSelf);
    }

    [Fact]
    public void AnHpUpFromAMonsterHealsTheHurtPlayer()
    {
        PlayerManager p = Arena.Start(60);
        GameObject[] drops = Object.FindObjectOfType<AutoMonster>().mps[0].GetComponent<EnemyBossDie>().ItemDropAfterDead;
        GameObject hpUp = drops.First(d => d.name == "HpUp");
        p.characterStatus.HP = 50;
        var drop = Take(hpUp, p);
        // The include-inactive flag is needed because the drop, and with it this child, is already
        // switched off.
        Assert.Equal(50 + drop.GetComponentInChildren<EnergyUpPickUp>(true).energyValue, p.characterStatus.HP);
        Assert.False(drop.activeSelf);
    }

    [Fact]
    public void TheCentrePotionsComeAfterTheirDelayAndTheWeaponBoxFliesAWeaponIn()
    {
        PlayerManager p = Arena.Start(60);
        AutoEnergy spawner = Object.FindObjectOfType<AutoEnergy>();
        // Items are totalled by Num, so a stack that grows by one counts even when no new entry
        // appears.
        int items = p.inventory.Items.Sum(i => i.Num);
        Object.Instantiate(spawner.mps[2], p.transform.position, Quaternion.identity);
        Engine.Run(3);
        Assert.Equal(items, p.inventory.Items.Sum(i => i.Num));   // flying in
        Engine.Run(40);
        Assert.Equal(items + 1, p.inventory.Items.Sum(i => i.Num));

        // After 1520 more frames the centre platform refreshes and announces it in the HUD title.
        Engine.Run(1520);
        Assert.Contains("Center platform refreshing Special Potion", MainUI.Instance.m_hudTitle.Showing);
        EnergyUp_MP potion = Object.FindObjectOfType<EnergyUp_MP>();
        Assert.Equal(spawner.mps[0].GetComponent<EnergyUp_MP>().SpecialCharacter, potion.SpecialCharacter);
        // The new potion must lie within one unit of an EnergyResurgent point, so it spawned on
        // one of them.
        Assert.Contains(Object.FindObjectsOfType<EnergyResurgent>(), r => Vector3.Distance(r.transform.position, potion.transform.position) < 1);
    }

    [Fact]
    public void FortyCandiesOfExpLevelThePlayerUpOnTheHud()
    {
        PlayerManager p = Arena.Start(60);
        GameObject candy20 = p.GetComponent<CharacterDie>().candys[3];
        Take(candy20, p);
        // The second candy gets 20 frames so the level-up and its HUD updates have time to land.
        Take(candy20, p, 20);
        CharacterStatus s = p.characterStatus;
        Assert.Equal(2, s.LEVEL);
        // levelExps is indexed from zero, so the entry at 1 holds the values for level 2.
        Assert.Equal(s.levelExps[1].Hp, s.HPmax);
        Assert.Equal("2", MainUI.Instance.m_level.text);
        Assert.Equal("Lv.2", GameObject.Find("l_level").GetComponent<UILabel>().text);
        Assert.Equal("gun Lv.2", GameObject.Find("l_weaponInfo").GetComponent<UILabel>().text);
        Assert.Equal("HP上限提升到" + s.levelExps[1].Hp, GameObject.Find("l_hpInfo").GetComponent<UILabel>().text);
        GameObject lvUp = GameObject.Find("LevelExp").transform.Find("WeaponLvUP").gameObject;
        Assert.True(lvUp.activeSelf);
        // The level-up panel hides again after 30 frames.
        Engine.Run(30);
        Assert.False(lvUp.activeSelf);   // shown, then hidden, and shown again at the next level
        // Six more candies, the last given 20 frames, bring level 3 and show the panel again.
        for (int i = 0; i < 6; i++) Take(candy20, p, i < 5 ? 3 : 20);
        Assert.Equal(3, s.LEVEL);
        Assert.True(lvUp.activeSelf);
    }

    [Fact]
    public void NineQuickCandiesSpeedThePlayerUpForAWhile()
    {
        PlayerManager p = Arena.Start(60);
        for (int i = 0; i < 9; i++) Take(p.GetComponent<CharacterDie>().candys[0], p);
        // Each of the nine candies adds one Money.
        Assert.Equal(9, p.inventory.Money);
        Assert.Equal(1.25f, p.character.speedMulFactor);
        // After 300 frames the boost has run out and the speed factor is back to 1.
        Engine.Run(300);
        Assert.Equal(1f, p.character.speedMulFactor);
    }

    // An HP-up dropped as the boss drops it, over a bot (or the boss's own body): the AI leaves it
    // (CanPickByAI is off) and it waits for the player, whose step on it raises his HP.
    [Fact]
    public void AnEnergyUpDroppedOnABotIsLeftForThePlayer()
    {
        PlayerManager p = Arena.Start(60);
        GameObject hpUp = Object.FindObjectOfType<AutoMonster>().mps[0].GetComponent<EnemyBossDie>().ItemDropAfterDead.First(d => d.name == "HpUp");
        // The bot stands 20 units ahead of the player, away from the player's own spot.
        GameObject bot = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoMP>().mps[0], p.transform.position + Vector3.forward * 20, Quaternion.identity);
        Engine.Run(1);
        GameObject drop = ObjectPool.Instance.GetGameObject(hpUp, bot.transform.position + Vector3.up * 2, Quaternion.identity, false);
        Engine.Run(40);
        // The drop is still active after landing on the bot, so the bot did not take it.
        Assert.True(drop.activeSelf);

        p.characterStatus.HP = 50;
        p.transform.position = new Vector3(drop.transform.position.x, p.transform.position.y, drop.transform.position.z);
        Engine.Run(3);
        Assert.False(drop.activeSelf);
        Assert.Equal(50 + drop.GetComponentInChildren<EnergyUpPickUp>(true).energyValue, p.characterStatus.HP);
    }

    // A centre potion that the pool hands out again after its pickup heals the player again.
    [Fact]
    public void APotionTakenFromThePoolAgainIsPickedUpAgain()
    {
        PlayerManager p = Arena.Start(60);
        GameObject prefab = Object.FindObjectOfType<AutoEnergy>().mps[0];
        GameObject first = null;
        for (int i = 0; i < 2; i++)
        {
            p.characterStatus.HP = 50;
            // The potion is drawn from the pool onto the player's own position, so it is touched
            // at once.
            GameObject potion = ObjectPool.Instance.GetGameObject(prefab, p.transform.position, Quaternion.identity, false);
            // The first instance is kept so the second round can check that the pool handed back
            // the same object.
            first ??= potion;
            Engine.Run(3);
            Assert.Same(first, potion);
            Assert.False(potion.activeSelf);
            // Starting from 50 HP, each pickup must restore HP to HPmax.
            Assert.Equal(p.characterStatus.HPmax, p.characterStatus.HP);
        }
    }

    // The player's spawn took one of the respawn points; all but one are handed out when one of them is
    // destroyed: the free one ends the round, and the rest come round by round.
    [Fact]
    public void ARespawnPointDestroyedMidRoundLeavesTheRoundsWhole()
    {
        Arena.Start(60);
        int count = Object.FindObjectsOfType<Resurgent>().Length;
        Resurgent gone = null;
        // With the player's spawn already holding one point, count - 2 more calls leave a single
        // point free, and the last one handed out becomes the one to destroy.
        for (int i = 0; i < count - 2; i++) gone = ResurgentManager.GetRandomResurgent();
        Object.Destroy(gone.gameObject);
        // One frame lets the Destroy take effect before the next call.
        Engine.Run(1);
        ResurgentManager.GetRandomResurgent();
        // Four rounds of count - 1 points each, one fewer than before because a point is gone;
        // with five points that is 16 calls.
        var handed = Enumerable.Range(0, 4 * (count - 1)).Select(i => ResurgentManager.GetRandomResurgent()).ToList();
        // Chunk splits the calls into rounds, and each round must hold count - 1 distinct points,
        // so no point repeats within a round.
        Assert.All(handed.Chunk(count - 1), round => Assert.Equal(count - 1, round.Distinct().Count()));
    }
}
