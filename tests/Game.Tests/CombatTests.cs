using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    // The match with the player holding item k of ItemManager.Items: the weapon the death panel saved
    // under "PlayerSelectWeaponId", read when the character spawns.
    static PlayerManager StartWith(int weapon)
    {
        Arena.Start(0);
        PlayerPrefs.SetInt("PlayerSelectWeaponId", weapon);
        Engine.Run(10);
        return MainUI.Instance.playerManager;
    }

    // A character from a spawner's prefab, put where a spawner would put it, ahead of the player.
    static CharacterStatus Spawn(System.Type spawner, PlayerManager player, float ahead)
    {
        MonoBehaviour s = Object.FindObjectsOfType<MonoBehaviour>().First(b => b.GetType() == spawner);
        GameObject prefab = ((List<GameObject>)spawner.GetField("mps").GetValue(s))[0];
        Vector3 at = player.transform.position + player.transform.forward * ahead;
        return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<CharacterStatus>();
    }

    // Fire1 -> Attack -> the "Attack" state -> OnAttackApply -> DoAttack -> WeaponAttack, which turns the
    // player to the bot found in its detection cone, off to the side.
    [Fact]
    public void HoldingFireShootsTheBotInTheConeThroughTheAttackAnimation()
    {
        PlayerManager player = StartWith(0);
        CharacterStatus bot = Spawn(typeof(AutoMP), player, 0);
        bot.transform.position = player.transform.position + Quaternion.Euler(0, 60, 0) * player.transform.forward * 5;
        Input.SetButton("Fire1", true);
        Engine.Run(40);
        Input.SetButton("Fire1", false);

        Assert.True(player.GetComponent<CharacterAttack>().attackCount > 0);
        Assert.True(bot.HP < 100);
    }

    [Theory]
    [InlineData(0, 5)] [InlineData(1, 5)] [InlineData(3, 5)] [InlineData(4, 3)]
    [InlineData(5, 5)] [InlineData(6, 5)] [InlineData(7, 3)]
    public void EveryWeaponFiresAndHitsABot(int weapon, float ahead)
    {
        PlayerManager player = StartWith(weapon);
        CharacterStatus bot = Spawn(typeof(AutoMP), player, ahead);
        Input.SetButton("Fire1", true);
        Engine.Run(30);
        Input.SetButton("Fire1", false);
        Engine.Run(300);

        Assert.Equal(weapon, player.inventory.weapon.index);
        Assert.True(bot.HP < 100, player.inventory.weapon.Name + " left the bot at " + bot.HP);
    }

    [Fact]
    public void AMineLiesWhereItLandsAndItsBlastHitsABotThereWhenItsLifetimeEnds()
    {
        PlayerManager player = StartWith(2);
        Input.SetButton("Fire1", true);
        Engine.Run(12);
        Input.SetButton("Fire1", false);
        MineBullet mine = Object.FindObjectOfType<MineBullet>();
        Engine.Run(238);
        Assert.True(Vector3.Distance(mine.transform.position, player.transform.position) > 8);

        CharacterStatus bot = Spawn(typeof(AutoMP), player, 0);
        bot.transform.position = mine.transform.position;
        CharacterStatus farther = Spawn(typeof(AutoMP), player, 0);
        farther.transform.position = mine.transform.position + (player.transform.position - mine.transform.position).normalized * 3;
        Engine.Run(20);

        Assert.True(bot.HP < 100);
        Assert.InRange(farther.HP, bot.HP + 1, 99);   // the blast falls off with the distance
        Assert.False(mine.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void EachShotHeatsTheGunAndAnOverheatedGunStopsAttackingUntilItHasCooled()
    {
        PlayerManager player = StartWith(0);
        ItemInventory gun = player.inventory.weapon;
        CharacterAttack attack = player.GetComponent<CharacterAttack>();
        Input.SetButton("Fire1", true);
        for (int i = 0; i < 600 && gun.bWeaponUse; i++) Engine.Run(1);
        Assert.False(gun.bWeaponUse);
        Assert.True(attack.attackCount >= 5);

        Engine.Run(15);
        int shots = attack.attackCount;
        Engine.Run(20);
        Assert.False(gun.bWeaponUse);
        Assert.Equal(shots, attack.attackCount);
        Engine.Run(45);
        Assert.True(gun.bWeaponUse);
        Assert.True(attack.attackCount > shots);
    }

    [Fact]
    public void FullFuryFiresTheMineGunsRingOfMinesAndShowsTheFuryOnTheHud()
    {
        Arena.Start(0);
        PlayerPrefs.SetInt("PlayerSelectWeaponId", 2);
        PlayerPrefs.SetFloat("Player(Clone)" + WeaponPrefsKey.LastFuryValue, 100);   // the fury kept from the last life
        Engine.Run(10);
        PlayerManager player = MainUI.Instance.playerManager;

        Assert.Equal(0, player.inventory.furyValue);
        Assert.True(player.inventory.weapon.bFury);
        Assert.Equal(((WeaponMineGun)player.inventory.weapon).FuryCount, Object.FindObjectsOfType<MineBullet>().Length);
        Assert.True(MainUI.Instance.furyBG.activeSelf);
        Assert.Equal("6", MainUI.Instance.furyCount.text);

        Engine.Run(6 * 50);
        Assert.False(player.inventory.weapon.bFury);
        Assert.False(MainUI.Instance.furyBG.activeSelf);
    }

    [Fact]
    public void AHitCostsTheBotTheBulletsDamageAndGivesComboAndFuryToBothSides()
    {
        PlayerManager player = StartWith(0);
        CharacterStatus bot = Spawn(typeof(AutoMP), player, 5);
        Input.SetButton("Fire1", true);
        Engine.Run(50);
        Input.SetButton("Fire1", false);

        int damage = ((WeaponGun)player.inventory.weapon).LevelArgs[0].damage;
        int hits = (100 - bot.HP) / damage;
        Assert.True(hits > 0);
        Assert.Equal(100 - hits * damage, bot.HP);
        Assert.Equal(hits, player.inventory.furyValue);
        Assert.Equal(hits, bot.GetComponent<CharacterInventory>().furyValue);
        Assert.True(bot.GetComboRecord(player.gameObject.GetInstanceID()) > 0);
        Assert.True(bot.comboDelayCounter > 0);
        Assert.Same(bot.gameObject, player.characterStatus.ObjectOfAttack);
    }

    static int Drops()
    {
        return Object.FindObjectsOfType<CandyPickup>().Length + Object.FindObjectsOfType<PickupWeaponStar>().Length + Object.FindObjectsOfType<EnergyUpPickUp>().Length;
    }

    // The worth of the candy lying in the arena.
    static int Candy()
    {
        return Object.FindObjectsOfType<CandyPickup>().Sum(c => c.Value);
    }

    // Runs frames until the character goes, at most n: the most candy that fell in one frame, and the Money
    // the character held before that frame.
    internal static (int fell, int held) Drop(CharacterInventory inventory, int n)
    {
        (int fell, int held) drop = (0, inventory.Money);
        for (int i = 0; i < n && inventory; i++)
        {
            int held = inventory.Money, lying = Candy();
            Engine.Run(1);
            int fell = Candy() - lying;
            if (fell > drop.fell) drop = (fell, held);
        }
        return drop;
    }

    // Shot into its bubble, then bumped by the player: the victim dies, drops what its kind drops,
    // scores for a monster, gives its experience to the player and goes, in an avatar form too. Its candy drops once.
    [Theory]
    [InlineData(typeof(AutoSmallMonster), 1, true)]   // EnemyDie
    [InlineData(typeof(AutoMonster), 1, true)]        // EnemyBossDie
    [InlineData(typeof(AutoMP), 0, false)]            // HeroDie of a bot with no candy
    [InlineData(typeof(AutoMP), 0, false, "ji")]      // a bot that Mage's MoFaDan turned into ji
    [InlineData(typeof(AutoMP), 0, true, "xiongda", 30)]   // HeroDie of a bot with candy, in a base SubAvatarManager form
    public void ABubbledVictimBumpedByThePlayerDiesAndDrops(System.Type spawner, int score, bool drops, string form = null, int money = 0)
    {
        Arena.Start(0);
        PlayerPrefs.SetFloat("Player(Clone)" + WeaponPrefsKey.LastFuryValue, 100);   // the gun's fury: a fan of fast bullets
        Engine.Run(10);
        PlayerManager player = MainUI.Instance.playerManager;
        CharacterStatus victim = Spawn(spawner, player, 2);
        CharacterSystem body = victim.GetComponent<CharacterSystem>();
        if (form != null) body.TryChangeAvatar(form, false);
        CharacterInventory inventory = victim.GetComponent<CharacterInventory>();
        inventory.Money = money;
        int before = Drops();
        Input.SetButton("Fire1", true);
        for (int i = 0; i < 400 && !body.IsDead; i++)
        {
            Vector3 to = (victim.transform.position - player.transform.position).normalized;
            Input.SetAxis("Horizontal", to.x); Input.SetAxis("Vertical", to.z);
            Engine.Run(1);
        }
        Input.SetButton("Fire1", false); Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);

        Assert.True(body.IsDead);
        Assert.Equal(score, MainUI.Instance.gameManager.Score);
        Assert.Equal(drops, Drops() > before);
        Assert.Equal(victim.EXPgive * victim.LEVEL, player.characterStatus.EXP);
        var drop = Drop(inventory, 100);
        Assert.False(victim);
        Assert.Equal(drop.held, drop.fell);
    }
    // A bot steps on the mine a little before its lifetime ends; the lifetime blast comes first.
    // The next shot takes the same mine from the pool: it must lie its full lifetime again and show
    // its marker before it goes off.
    [Fact]
    public void AMineTouchedJustBeforeItsLifetimeEndsComesBackFromThePoolUnarmed()
    {
        PlayerManager player = StartWith(2);
        Input.SetButton("Fire1", true);
        Engine.Run(12);
        Input.SetButton("Fire1", false);
        MineBullet mine = Object.FindObjectOfType<MineBullet>();
        Engine.Run(220);
        CharacterStatus bot = Spawn(typeof(AutoMP), player, 0);
        bot.transform.position = mine.transform.position;
        Engine.Run(40);
        Assert.False(mine.gameObject.activeInHierarchy);
        Object.Destroy(bot.gameObject);

        Input.SetButton("Fire1", true);
        Engine.Run(12);
        Input.SetButton("Fire1", false);
        Assert.Same(mine, Object.FindObjectOfType<MineBullet>());
        Engine.Run(180);
        Assert.True(mine.gameObject.activeInHierarchy);
        Assert.NotNull(GameObject.Find("MineCircle(Clone)"));
    }
}
