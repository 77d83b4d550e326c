using System.Linq;
using NorriLia;
using UnityEngine;
using Xunit;

public class Gaps9Tests
{
    // An HP-up dropped as the boss drops it, over a bot (or the boss's own body): the AI leaves it
    // (CanPickByAI is off) and it waits for the player, whose step on it raises his HP.
    [Fact]
    public void AnEnergyUpDroppedOnABotIsLeftForThePlayer()
    {
        PlayerManager p = Arena.Start(60);
        GameObject hpUp = Object.FindObjectOfType<AutoMonster>().mps[0].GetComponent<EnemyBossDie>().ItemDropAfterDead.First(d => d.name == "HpUp");
        GameObject bot = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoMP>().mps[0], p.transform.position + Vector3.forward * 20, Quaternion.identity);
        Engine.Run(1);
        GameObject drop = ObjectPool.Instance.GetGameObject(hpUp, bot.transform.position + Vector3.up * 2, Quaternion.identity, false);
        Engine.Run(40);
        Assert.True(drop.activeSelf);

        p.characterStatus.HP = 50;
        p.transform.position = new Vector3(drop.transform.position.x, p.transform.position.y, drop.transform.position.z);
        Engine.Run(3);
        Assert.False(drop.activeSelf);
        Assert.Equal(50 + drop.GetComponentInChildren<EnergyUpPickUp>(true).energyValue, p.characterStatus.HP);
    }
}
