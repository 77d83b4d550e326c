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
    static CharacterStatus Spawn<T>(PlayerManager player, float ahead) where T : AutoMP
    {
        GameObject prefab = Object.FindObjectsOfType<T>().First(s => s.GetType() == typeof(T)).mps[0];
        Vector3 at = player.transform.position + player.transform.forward * ahead;
        return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<CharacterStatus>();
    }

    [Fact]
    public void HoldingFireShootsTheBotInFrontThroughTheAttackAnimation()
    {
        PlayerManager player = StartWith(0);
        CharacterStatus bot = Spawn<AutoMP>(player, 5);
        Input.SetButton("Fire1", true);
        Engine.Run(60);
        Input.SetButton("Fire1", false);

        Assert.True(player.GetComponent<CharacterAttack>().attackCount > 0);
        Assert.True(bot.HP < 100);
        Assert.True(player.inventory.furyValue > 0);
    }

    [Theory]
    [InlineData(0, 5)] [InlineData(1, 5)] [InlineData(3, 5)] [InlineData(4, 3)]
    [InlineData(5, 5)] [InlineData(6, 5)] [InlineData(7, 3)]
    public void EveryWeaponFiresAndHitsABot(int weapon, float ahead)
    {
        PlayerManager player = StartWith(weapon);
        CharacterStatus bot = Spawn<AutoMP>(player, ahead);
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

        CharacterStatus bot = Spawn<AutoMP>(player, 0);
        bot.transform.position = mine.transform.position;
        Engine.Run(20);

        Assert.True(bot.HP < 100);
        Assert.False(mine.transform.parent.gameObject.activeSelf);
    }
}
