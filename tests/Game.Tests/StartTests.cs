using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheMatchStartsWithThePlayerOnTheHudAndTheClockRunning()
    {
        PlayerManager player = Arena.Start(60);
        Assert.NotNull(player);
        // The player must begin at full health, with current HP equal to HPmax.
        Assert.Equal(player.characterStatus.HPmax, player.characterStatus.HP);
        // The player's name must match an entry returned by GetPrefixRankCast(10).
        Assert.Contains(CharacterArray.GetPrefixRankCast(10), r => r.m_name == player.characterStatus.Name);
        // Straight after Start(60), the "l_time" label must read "4:59".
        Assert.Equal("4:59", GameObject.Find("l_time").GetComponent<UILabel>().text);
    }
}
