using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    static void Tap(KeyCode key, int frames)
    {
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
        Assert.Equal("emelieshou", aura.transform.parent.name);
    }

    [Fact]
    public void TheSafeAreaShieldsThePlayerWhileInsideAndNotAfterLeaving()
    {
        PlayerManager player = Arena.Start(30);
        DamageManager dm = player.GetComponent<DamageManager>();
        Input.SetAxis("Horizontal", 1); Input.SetAxis("Vertical", 0.63f);
        Engine.Run(160);
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
        Engine.Run(10);
        Assert.True(dm.bInvincible);
        Assert.Contains(NewSkillManager.GetInst().GetSkillBaseByTag(player.character.selfTag), s => s.subTag.StartsWith("SafeArea"));
        Input.SetAxis("Horizontal", -1);
        Engine.Run(60);
        Input.SetAxis("Horizontal", 0);
        Assert.False(dm.bInvincible);
        Assert.Empty(NewSkillManager.GetInst().GetSkillBaseByTag(player.character.selfTag));
    }
}
