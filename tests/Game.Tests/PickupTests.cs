using System.Linq;
using NorriLia;
using UnityEngine;
using Xunit;

public class PickupTests
{
    // Drops a pooled pickup over the player, as CandyBox and the death drops do.
    static GameObject Drop(GameObject prefab, PlayerManager p)
    {
        return ObjectPool.Instance.GetGameObject(prefab, p.transform.position + Vector3.up * 2, Quaternion.identity, false);
    }

    static CandyPickup[] Candies() { return Object.FindObjectsOfType<CandyPickup>(); }

    [Fact]
    public void CandyArcsDownAndFeedsThePlayerThenGoesBackToThePool()
    {
        PlayerManager p = Arena.Start(60);
        CharacterStatus s = p.characterStatus;
        int damage = s.BaseDamage;
        var candy = Drop(MainUI.Instance.candy_prefab, p);
        Engine.Run(40);
        Assert.Equal(candy.GetComponentInChildren<CandyPickup>().BottomPosition, candy.transform.position.y);   // landed
        p.transform.position = new Vector3(candy.transform.position.x, p.transform.position.y, candy.transform.position.z);
        Engine.Run(3);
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
        Assert.Same(tree, SingletonBehaviour<ComestibleManager>.GetInst().GetRangeTree(tree.transform.position, 1));
        p.transform.position = tree.transform.position;
        Engine.Run(10);
        Assert.Equal("稍等一会，树上的糖果会掉落下来!", p.GetComponentsInChildren<UILabel>(true).First(l => l.name == "l_info").text);
        Assert.Empty(Candies());
        Engine.Run(520);
        Assert.Equal(tree.CandyCount, Candies().Length);
    }

    [Fact]
    public void CoinsPayAndComeBackAndTheGoldBagFliesToTheMoneyLabel()
    {
        PlayerManager p = Arena.Start(60);
        GoldMp coin = GameObject.Find("Floor").GetComponentInChildren<GoldMp>();
        p.transform.position = coin.transform.position;
        Engine.Run(3);
        Assert.Equal(coin.m_value, p.inventory.Money);
        Assert.False(coin.gameObject.activeSelf);
        p.transform.position += new Vector3(0, 0, 5);
        Engine.Run(520);                                     // its GoldCreator's TickTime
        Assert.True(coin.gameObject.activeSelf);

        int money = p.inventory.Money;
        GoldPickup bag = Object.Instantiate(Object.FindObjectOfType<AutoGold>().mps[1], p.transform.position, Quaternion.identity).GetComponentInChildren<GoldPickup>();
        Engine.Run(3);
        Assert.Equal(money, p.inventory.Money);              // flying to the HUD's money
        Engine.Run(60);
        Assert.Equal(money + bag.Gold, p.inventory.Money);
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
        foreach (var (drop, index) in new[] { ("ItemDrop", 4), ("DuckGunDrop", 1) })
        {
            GameObject d = GameObject.Find("Floor").transform.Find(drop).gameObject;
            p.transform.position = d.transform.position;
            Engine.Run(3);
            Assert.Equal(MainUI.Instance.Center.transform.position, d.transform.position);
            Assert.DoesNotContain(p.inventory.Items, i => i.Index == index);
            Engine.Run(60);
            Assert.Contains(p.inventory.Items, i => i.Index == index);
            Assert.False(d);
        }
        Assert.Equal("Gun", p.inventory.weapon.Name);
    }
}
