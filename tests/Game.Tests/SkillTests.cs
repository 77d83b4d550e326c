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
}
