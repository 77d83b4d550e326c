/*
 * Drives the player through whole game runs and checks each outcome: the opening UI, spawning,
 * walking, the dash, the jump pad, death, ghost and respawn, levelling, and the saved figure.
 * Every test begins with Arena.Start and then advances the game with Engine.Run while setting
 * axes, keys or button presses, so the outcome depends on how many frames each step runs. Death
 * tests go through the death panel, where pressing an entry in m_deadWeapons brings back a new
 * PlayerManager that is read from MainUI.Instance.playerManager. The last test resets the engine
 * and rebuilds the scene to check what was saved.
 */
using UnityEngine;
using Xunit;

// The player's character: start, spawn, move, dash, jump pad, death and respawn, save.
public class PlayerTests
{
    // Holds the movement axis toward the arena's east edge (x = 60) until the fall below y = -10 kills.
    static void WalkOffTheEdge(PlayerManager p)
    {
        p.transform.position = new Vector3(57, 3, 0);
        Input.SetAxis("Horizontal", 1);
        // The 500-frame cap stops the loop if the player never dies, and resetting the axis
        // afterwards means later steps start with the player standing still.
        for (int i = 0; i < 500 && !p.character.IsDead; i++) Engine.Run(1);
        Input.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void TheStartBuildsMainLoopAndTheUiAndSlidesTheTargetInAtThreeSecondsAndOutAtEight()
    {
        Arena.Start(10);
        MainUI ui = MainUI.Instance;
        Assert.NotNull(GameObject.Find("MainLoop").GetComponent<MainLoop>().avatarInfoManager);
        Assert.True(AudioController.IsPlaying("bgm"));
        Assert.Equal(2, ui.m_gunItems.Count);
        Assert.Equal(4, ui.m_svItems.Count);
        Assert.False(ui.m_weaponHint.gameObject.activeSelf);
        Transform target = ui.targetTween.transform;
        Vector3 home = target.localPosition;
        // With the ten frames from Arena.Start, 180 frames make 3.6 s and 430 make 8.6 s, which
        // fits 50 frames a second.
        Engine.Run(170);   // 3.6 s
        Assert.Equal(-80f, target.localPosition.y, 2);
        Engine.Run(250);   // 8.6 s
        Assert.Equal(home, target.localPosition);
    }

    [Fact]
    public void GameManagerSpawnsThePlayerTaggedAtARespawnPointAndHandsItToMainUi()
    {
        PlayerManager p = Arena.Start(10);
        MainUI ui = MainUI.Instance;
        Assert.Equal("Player", p.tag);
        Assert.True(p.characterUI.Active);
        Assert.NotNull(p.playerSave);
        Assert.Same(p.GetComponent<PlayerInstance>(), ui.playerInstance);
        Assert.Same(Object.FindObjectOfType<GameManager>().GetComponent<PlayerCharacterController>(), ui.pcc);
        Assert.Same(p.gameObject, ui.pcc.orbit.Target);
        // The spawn position must match some Resurgent point to within 0.01.
        Assert.Contains(Object.FindObjectsOfType<Resurgent>(), r => Vector3.Distance(r.m_position, p.transform.position) < 0.01f);
    }

    [Fact]
    public void TheAxesWalkThePlayerAndTurnItTheWayItGoes()
    {
        PlayerManager p = Arena.Start(60);
        Vector3 start = p.transform.position;
        Input.SetAxis("Vertical", -1);
        Engine.Run(50);
        // Holding the axis for 50 frames must carry the player 6 to 8 units toward negative z
        // without moving it along x, and the player must end up facing that way.
        Assert.InRange(start.z - p.transform.position.z, 6f, 8f);
        Assert.Equal(start.x, p.transform.position.x, 2);
        Assert.True(p.transform.forward.z < -0.99f);
    }

    [Fact]
    public void TheFlashButtonDashesForHalfASecondThenCoolsDownForTen()
    {
        PlayerManager p = Arena.Start(60);
        GameObject button = GameObject.Find("BtnFlash");
        UISprite cd = button.transform.Find("cd_bg").GetComponent<UISprite>();
        Vector3 start = p.transform.position;
        UIEventListener.Press(button);
        Engine.Run(25);
        Vector3 dashed = p.transform.position - start;
        Assert.InRange(Vector3.Dot(dashed, p.transform.forward), 6f, 7f);
        Assert.True(AudioController.IsPlaying("flash"));
        Engine.Run(25);
        // After another 25 frames the player is still at the dashed spot, so the dash ended within
        // its first half second.
        Assert.Equal(start + dashed, p.transform.position);
        // At 50 frames a second, one second of a ten-second cooldown has passed, so about 0.9 of
        // the fill remains.
        Assert.InRange(cd.fillAmount, 0.89f, 0.91f);
        UIEventListener.Press(button);   // still cooling down: no dash
        Engine.Run(25);
        Assert.Equal(start + dashed, p.transform.position);
        Engine.Run(450);
        // By now 525 frames have run since the first press, which is past the cooldown, so the
        // fill is back to zero and the next press dashes again.
        Assert.Equal(0f, cd.fillAmount);
        UIEventListener.Press(button);
        Engine.Run(25);
        Assert.NotEqual(start + dashed, p.transform.position);
    }

    [Fact]
    public void TheJumpPadThrowsThePlayerAlongItsArcOverTheGapOntoTheIsland()
    {
        PlayerManager p = Arena.Start(60);
        p.transform.position = new Vector3(-61, 3, 0);   // on the dock, east of the pad
        Input.SetAxis("Horizontal", -1);
        float top = 0f;
        bool sound = false;
        // The peak height and the jump sound last only a few frames, so both are sampled on every
        // frame instead of once at the end.
        for (int i = 0; i < 80; i++) { Engine.Run(1); top = Mathf.Max(top, p.transform.position.y); sound |= AudioController.IsPlaying("jump"); }
        Assert.True(sound);
        Assert.InRange(top, 3.5f, 4f);
        // After landing, the Jumper component is gone and downward movement is allowed again.
        Assert.Null(p.GetComponent<Jumper>());
        Assert.True(p.character.motor.CanMoveDown);
        Assert.InRange(p.transform.position.x, -86f, -76f);   // on the island, not in the gap
        Assert.Equal(3f, p.transform.position.y, 2);
    }

    [Fact]
    public void AFallKillsThePlayerIntoAGhostAndAWeaponOnTheDeathPanelRespawnsItThere()
    {
        PlayerManager p = Arena.Start(60);
        MainUI ui = MainUI.Instance;
        WalkOffTheEdge(p);
        Assert.True(p.character.IsDead);
        // The ghost is captured here, before the dead body is removed.
        CharacterController ghost = ui.pcc.Ghost;
        Assert.Same(ghost.gameObject, ui.pcc.orbit.Target);
        Assert.True(ui.m_deadFace.activeSelf);
        Assert.All(ui.m_weaponStars, s => Assert.False(s.gameObject.activeSelf));
        Assert.All(ui.m_gunItems, g => Assert.Contains(g.name.text, new[] { "Gun", "DuckGun", "MineGun" }));
        Input.SetAxis("Vertical", 1);   // the ghost walks about
        Engine.Run(30);
        Input.SetAxis("Vertical", 0);
        // A destroyed Unity object compares as false, so this shows the body was destroyed.
        Assert.False(p);   // the body is gone
        Vector3 at = ghost.transform.position;
        // Each death-panel entry matches the gun item at the same index, as the weapon-name check
        // below confirms.
        UIEventListener.Press(ui.m_deadWeapons[1].gameObject);
        Engine.Run(1);
        PlayerManager again = ui.playerManager;
        Assert.True(again);
        // The respawn appears where the ghost stood on x and z.
        Assert.Equal(at.x, again.transform.position.x, 1);
        Assert.Equal(at.z, again.transform.position.z, 1);
        Assert.Equal(ui.m_gunItems[1].name.text, again.inventory.weapon.Name);
        Assert.False(ui.m_deadFace.activeSelf);
        Assert.Null(ui.pcc.Ghost);
        Input.SetAxis("Horizontal", 1);   // and walks on
        Engine.Run(100);
        // A hundred frames carry the new player 10 to 16 units, which is about twice the distance
        // of the 50-frame walk.
        Assert.InRange(again.transform.position.x - at.x, 10f, 16f);
    }

    // In the form of key I, the player walks up to Bob, who hits it into its bubble and bursts it with a
    // touch: the body goes as in the plain form, its candy drops once, and Gun1 on the death panel respawns
    // the player with that gun.
    [Fact]
    public void ABubbleDeathInAnAvatarFormRemovesThePlayerAndGun1RespawnsIt()
    {
        PlayerManager p = Arena.Start(100);
        p.inventory.Money = 30;
        // The key is held for two frames and then released, switching the player into the
        // subAvatarNM form.
        Input.SetKey(KeyCode.I, true); Engine.Run(2); Input.SetKey(KeyCode.I, false);
        Assert.Equal("emelieshou", p.character.subAvatarNM);
        Engine.Run(548);
        // The frame counts here steer the player into the encounter, so changing any of them can
        // miss it.
        Input.SetAxis("Horizontal", 1); Engine.Run(146); Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", -1); Engine.Run(13); Input.SetAxis("Vertical", 0);
        var drop = CombatTests.Drop(p.inventory, 400);
        Assert.False(p);
        // The candy that fell must equal what was held, so it dropped exactly once.
        Assert.Equal(drop.held, drop.fell);
        MainUI ui = MainUI.Instance;
        UIEventListener.Press(ui.m_deadWeapons[0].gameObject);
        Engine.Run(1);
        Assert.Equal(ui.m_gunItems[0].name.text, ui.playerManager.inventory.weapon.Name);
    }

    [Fact]
    public void TheDeathPanelOffersOnlyGunsWhoseLevelsItCanShow()
    {
        Arena.Start(1);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        // The indices are random, so twenty draws are checked, and every gun offered must have
        // level arguments for level 1.
        for (int i = 0; i < 20; i++)
            Assert.All(gm.GetRandomWeaponIndex(), k => Assert.NotNull(gm.itemManager.Items[k].ItemPrefab.GetComponent<ItemInventory>().GetLevelArgs(1)));
    }

    [Fact]
    public void ExperienceForTheLastLevelsThresholdKeepsThePlayerAtTheTopLevel()
    {
        PlayerManager p = Arena.Start(10);
        CharacterStatus s = p.characterStatus;
        int exp = 0;
        // The sum of all thresholds reaches the last level and no further.
        foreach (LevelUpAttr l in s.levelExps) exp += l.exp;
        s.ApplayEXP(exp);
        // The extra frames past one per level let any further level-up run, and the log is kept so
        // an exception shows up.
        string log = Arena.Logged(() => Engine.Run(s.levelExps.Count + 5));
        Assert.Equal(s.levelExps.Count, s.LEVEL);
        // LEVEL counts from 1, so the top level reads the last entry.
        Assert.Equal(s.levelExps[s.LEVEL - 1].Hp, s.HPmax);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheFigureOutlivesARespawnAndARestartOfTheGame()
    {
        PlayerManager p = Arena.Start(60);
        p.characterStatus.TestLevelUp();   // the editor's context menu entry
        WalkOffTheEdge(p);
        Engine.Run(30);
        UIEventListener.Press(MainUI.Instance.m_deadWeapons[0].gameObject);
        Engine.Run(2);
        CharacterStatus s = MainUI.Instance.playerManager.characterStatus;
        Assert.Equal(2, s.LEVEL);
        // Level 2 reads entry 1, and the player respawns at full HP for that level.
        Assert.Equal(s.levelExps[1].Hp, s.HP);
        // A second run reads the file back.
        Engine.Reset();
        // Keeping the same save path lets the rebuilt scene read what the first run wrote.
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        Scene.Build();
        Engine.Run(10);
        Assert.Equal(2, MainUI.Instance.playerManager.characterStatus.LEVEL);
    }
}
