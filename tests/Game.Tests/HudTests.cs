/*
 * Tests of the match's on-screen parts and scene props. Each test starts a fresh arena through
 * Arena.Start, which resets the game's static fields and PlayerPrefs, then runs a set number of
 * engine frames. Between runs it drives the game with simulated keys and buttons, UIEventListener
 * presses or editor menu entries. It then checks labels, sprites, panels and object positions. The
 * helpers L, ShortMatch and Menu shorten the label lookups, the setup of a short match and the
 * menu calls that many tests repeat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>
    /// Finds a child by its slash-separated path under t and returns its label; a wrong path makes
    /// Find return null and the call throw, so the test fails at the lookup rather than at an
    /// assertion.
    /// </summary>
    static UILabel L(Transform t, string path) { return t.Find(path).GetComponent<UILabel>(); }

    [Fact]
    public void TheRankingFillsTheTopFiveAndCollapsesToThePlayersRow()
    {
        PlayerManager player = Arena.Start(300);
        MainUI ui = MainUI.Instance;
        // The top five as the ranking computes them; the HUD's first row must show the same name
        // and score as its first entry.
        var ranks = CharacterArray.GetPrefixRankCast(5).ToList();
        Assert.True(ranks.Count > 1);
        Assert.Equal(ranks[0].m_name, ui.rName1.text);
        Assert.Equal(ranks[0].Score.ToString(), ui.rCount1.text);
        // The player's row shows the zero-based rank plus one, so a player at rank 2 reads "3.
        // Player".
        CharacterRank me = CharacterArray._GetRankInfo("Player");
        Assert.Equal((me.rank + 1) + ". Player", ui.pName.text);
        Transform panel = ui.m_rank.transform;
        Assert.Equal(ranks[1].m_name, L(panel, "Rank2/PlayerLabel").text);
        Assert.Equal(400, panel.Find("Rank1/Bg_total").GetComponent<UISprite>().width);

        // A press on btn_change collapses the panel; 30 frames let it slide, and it must settle at
        // y 311 to one decimal with the player's row in the tenth slot.
        UIEventListener.Press(GameObject.Find("btn_change"));
        Engine.Run(30);
        Assert.Equal(311f, panel.localPosition.y, 1);
        Assert.Equal("Player", L(panel, "Rank10/PlayerLabel").text);
    }

    [Fact]
    public void TheCastsAndRanksCompareEqualCandyCountsAsEqual()
    {
        Arena.Start(300);   // the bots are in, most with no candy yet
        // Characters with no kills yet should tie, so CompareTo must return 0 both ways and
        // against itself, for casts and for ranks alike; a sort over them then never sees a
        // contradiction.
        CharacterCast[] casts = CharacterArray.GetAll().Where(c => c.m_killCount == 0).ToArray();
        CharacterRank[] ranks = CharacterArray.GetPrefixRankCast(10).Where(r => r.m_killCount == 0).ToArray();
        Assert.True(casts.Length > 1 && ranks.Length > 1);
        Assert.Equal(0, casts[0].CompareTo(casts[1]));
        Assert.Equal(0, casts[1].CompareTo(casts[0]));
        Assert.Equal(0, casts[0].CompareTo(casts[0]));
        Assert.Equal(0, ranks[0].CompareTo(ranks[1]));
        Assert.Equal(0, ranks[1].CompareTo(ranks[0]));
    }

    [Fact]
    public void TheRankingGoesOnWhileThePlayerIsDead()
    {
        PlayerManager player = Arena.Start(60);
        // The console is captured while the player dies and 150 frames run, so any message from
        // the ranking code shows up in the log.
        string log = Arena.Logged(() =>
        {
            player.characterStatus.Dead();
            Engine.Run(150);
        });
        // A destroyed Unity object converts to false, so this checks the player's object is gone
        // while the top row still names the leader.
        Assert.False(player);
        Assert.DoesNotContain("RankCtrl", log);
        Assert.Equal(CharacterArray.GetPrefixRankCast(1)[0].m_name, L(MainUI.Instance.m_rank.transform, "Rank1/PlayerLabel").text);
    }

    [Fact]
    public void TheRankingCollapsedAtTheStartWaitsForThePlayersRow()
    {
        Arena.Start(0);
        // Arena.Start(0) runs no frame, so the collapse happens before the player exists; the
        // ranking must still fill row ten with the player once it comes in.
        UIEventListener.Press(GameObject.Find("btn_change"));   // before the player's first frame
        string log = Arena.Logged(() => Engine.Run(30));
        Assert.DoesNotContain("RankCtrl", log);
        Assert.Equal("Player", L(MainUI.Instance.m_rank.transform, "Rank10/PlayerLabel").text);
    }

    [Fact]
    public void TheOverheadHudFollowsACharacterWithoutACharacterSystem()
    {
        PlayerManager player = Arena.Start(60);
        GameObject bot = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoMP>().mps[0]);   // a bot as AutoMP brings one in
        bot.transform.position = player.transform.position + new Vector3(5, 0, 0);
        // DestroyImmediate removes the component in the same frame, before the HUD's Start runs,
        // so the HUD meets a bot without one; the HUD must then sit 1.2 above the bot with nothing
        // logged.
        Object.DestroyImmediate(bot.GetComponent<CharacterSystem>());   // before the HUD's Start looks it up
        string log = Arena.Logged(() => Engine.Run(5));
        Assert.DoesNotContain("CharacterHUD", log);
        Assert.Equal(bot.transform.position + new Vector3(0, 1.2f, 0), bot.transform.Find("CharacterHUD(Clone)").position);
    }

    // A bot's plane goes back to the pool when the bot dies; called by the player, it fades its ring in again.
    [Fact]
    public void APooledPlanesRingFadesInAgainForItsNextCaller()
    {
        PlayerManager player = Arena.Start(100);
        GameObject bot = PlaneTests.BotWithMoney(new Vector3(45, 3, 20));
        Engine.Run(300);
        PlaneController plane = PlaneTests.PlaneOf(bot);
        GameObject ring = plane.transform.Find("CandyBox").gameObject;
        Assert.True(ring.activeSelf);
        bot.GetComponent<CharacterStatus>().Dead();
        Engine.Run(450);   // the plane is pooled and the coins are back
        // An inactive plane means it went back to the pool; the same object is the one the
        // player's call must bring back.
        Assert.False(plane.gameObject.activeSelf);
        PlaneTests.GiveCoins(player.gameObject);
        Engine.Run(150);
        UIEventListener.Press(GameObject.Find("btn_callPlane"));
        Engine.Run(61);   // the ring shows at 60% of the flight
        Assert.Same(player.gameObject, plane.target);
        Assert.True(ring.activeSelf);
        TweenAlpha fade = ring.GetComponent<TweenAlpha>();
        Assert.True(fade != null && fade.enabled);   // the fade in is playing
    }

    // The match's end, as a short match (its inspector's m_maxTime) reaches it.
    static TimeCountdown ShortMatch(int seconds)
    {
        // Five frames let the countdown come up; m_maxTime is then shortened, so the match ends a
        // few seconds later.
        Arena.Start(5);
        TimeCountdown.Instance.m_maxTime = seconds;
        return TimeCountdown.Instance;
    }

    /// <summary>
    /// Hands the engine's program an argument list of the word "menu", an object's name and an
    /// entry's name.
    /// </summary>
    static void Menu(string obj, string entry) { Program.Do(new[] { "menu", obj, entry }); }

    [Fact]
    public void TheOverheadHudShowsNameSteppedHpCandyAndTheLockOfTheBotThePlayerHits()
    {
        PlayerManager player = Arena.Start(200);
        Transform hud = player.transform.Find("CharacterHUD(Clone)");
        Assert.Equal("Player", L(hud, "Name").text);
        // 90 is the HP sprite's width with the player at full HP.
        Assert.Equal(90, hud.Find("HP").GetComponent<UISprite>().width);
        Assert.Equal(player.inventory.Money.ToString(), L(hud, "s_icon/l_amount").text);
        CharacterHUD bot = Object.FindObjectsOfType<CharacterHUD>().First(h => h.CompareTag("Enemy"));
        Transform botHud = bot.transform.Find("CharacterHUD(Clone)");
        Assert.Equal("Lv.1 " + bot.GetComponent<CharacterStatus>().Name, bot.m_name.text);
        Assert.Equal(bot.GetComponent<CharacterInventory>().Money.ToString(), L(botHud, "s_icon/l_amount").text);

        // Putting the bot four units along the player's facing keeps it in the line of fire for
        // the 25 frames of firing.
        bot.transform.position = player.transform.position + player.transform.forward * 4;   // a bot in the line of fire
        Input.SetButton("Fire1", true);
        Engine.Run(25);
        Input.SetButton("Fire1", false);
        CharacterStatus bs = bot.GetComponent<CharacterStatus>();
        Assert.True(bs.HP < bs.HPmax);
        // The slider shows the HP fraction; a bot at 70 of 100 HP shows 0.7.
        Assert.Equal((float)bs.HP / bs.HPmax, botHud.Find("HPSlider").GetComponent<UISlider>().value);
        Assert.True(botHud.Find("Combos").gameObject.activeSelf);
        Assert.False(hud.Find("Combos").gameObject.activeSelf);
        Assert.False(hud.Find("Fury").gameObject.activeSelf);
        Input.SetKey(KeyCode.I, true); Engine.Run(2); Input.SetKey(KeyCode.I, false); Engine.Run(2);
        Assert.True(hud.Find("Fury").gameObject.activeSelf);
    }

    [Fact]
    public void TheTimerCountsDownShowsTheRedSecondsAndEndsTheMatchWithTheExitPanel()
    {
        // A 4-second match: after 5 plus 60 frames the clock reads 0:03 and the red countdown
        // shows "3s"; 150 frames more pass its end.
        TimeCountdown tc = ShortMatch(4);
        Engine.Run(60);
        Assert.Equal("0:03", tc.m_label.text);
        Assert.True(tc.redTime.activeSelf);
        Assert.Equal("3s", L(tc.redTime.transform, "Label (2)").text);
        Engine.Run(150);
        Assert.True(tc.isOver);
        Assert.Equal("0:00", tc.m_label.text);
        Assert.True(MainUI.Instance.ExitGame.activeSelf);
        Assert.False(MainUI.Instance.playerManager.transform.Find("CharacterHUD(Clone)").gameObject.activeSelf);
        // Bot positions are sampled and compared after 25 more frames, so any movement after the
        // match's end fails the test.
        var bots = Object.FindObjectsOfType<AIBlackBoard>().Select(b => b.transform).ToList();
        Assert.NotEmpty(bots);
        var at = bots.Select(b => b.position).ToList();
        Engine.Run(25);
        Assert.Equal(at, bots.Select(b => b.position));   // the bots stand still

        // The Probe key marks the prefs before the exit; reading 0 afterwards shows the exit
        // cleared them.
        PlayerPrefs.SetInt("Probe", 1);
        UIEventListener.Press(GameObject.Find("btn_exit"));
        Engine.Run(10);
        Assert.Equal(0, PlayerPrefs.GetInt("Probe"));
        // After the exit a new countdown exists that has not run out, with a player again, while
        // the two kept FPS counters show the debug overlay survived the reload.
        Assert.NotSame(tc, TimeCountdown.Instance);
        Assert.False(TimeCountdown.Instance.isOver && TimeCountdown.Instance.m_passTime > 0);
        Assert.NotNull(MainUI.Instance.playerManager);
        Assert.Equal(2, Object.FindObjectsOfType<FpsCounter>().Length);   // the debug overlay is kept (DontDestroy)
    }

    [Fact]
    public void TheResultsListTheRankingWithThePlayerHighlightedAndTheReward()
    {
        ShortMatch(2);
        Engine.Run(200);
        Transform exit = MainUI.Instance.ExitGame.transform;
        // First throws when none of the ten rows names the player, which fails the test here.
        int n = Enumerable.Range(1, 10).First(i => L(exit, "RankInfo/Rank" + i + "/PlayerLabel").text == "Player");   // the ranking at the match's end
        Transform row = exit.Find("RankInfo/Rank" + n);
        Assert.Equal("Lv.1", L(row, "Lv").text);
        Assert.Equal(Color.yellow, L(row, "PlayerLabel").color);
        Assert.True(row.Find("s_me").gameObject.activeSelf);
        Assert.False(MainUI.Instance.m_rank.activeSelf);
        Assert.False(GameObject.Find("Top"));
        // Ranks 1 to 5 earn 500 down to 100 and every lower rank is clamped to the last entry: n =
        // 7 gives Mathf.Min(6, 4) = 4, so 100.
        int reward = new[] { 500, 400, 300, 200, 100 }[Mathf.Min(n - 1, 4)];
        // The reward line embeds the rank and the reward, each wrapped in the label's colour tags.
        Assert.Equal("你名列第[DCFF00FF]" + n + "[-]，获得了[DCFF00FF]" + reward + "[-]积分！", L(exit, "RewardsInfo/l_rankInfo").text);
        // The progress bar fills by reward over 2000; a reward of 300 shows 0.15, checked to three
        // decimals.
        Assert.Equal(reward / 2000f, exit.Find("RewardsInfo/progress").GetComponent<UIProgressBar>().value, 3);
    }

    // The HUD at the bottom right stays through a bot's death; the player's own hides it until a
    // weapon is picked on the death panel. Each dies falling out of the arena.
    [Fact]
    public void ABotsDeathLeavesTheHudShownThePlayersHidesItUntilTheDeathPanelsWeapon()
    {
        PlayerManager player = Arena.Start(50 * 4);
        MainUI ui = MainUI.Instance;
        var hud = new[] { ui.m_primaryWeapon, ui.m_primarySkill, ui.m_primaryInfo, ui.m_PrimaryFury };
        // A character dying through HeroDie and tagged Enemy is one of the bots, not the player.
        CharacterSystem bot = Object.FindObjectsOfType<HeroDie>().First(d => d.CompareTag("Enemy")).GetComponent<CharacterSystem>();
        // Dropped to y -11, the character is dead within two frames.
        bot.transform.position = new Vector3(0, -11, 0);
        Engine.Run(2);
        Assert.True(bot.IsDead);
        Assert.All(hud, g => Assert.True(g.activeSelf));

        player.transform.position = new Vector3(0, -11, 0);
        Engine.Run(2);
        Assert.True(player.character.IsDead);
        Engine.Run(50);   // the body is gone
        Assert.All(hud, g => Assert.False(g.activeSelf));
        // Pressing the death panel's first weapon brings back all four HUD parts within one frame.
        UIEventListener.Press(ui.m_deadWeapons[0].gameObject);
        Engine.Run(1);
        Assert.All(hud, g => Assert.True(g.activeSelf));
    }

    [Fact]
    public void TheNpcOpensTheStoreAndAPressOnItClosesIt()
    {
        PlayerManager player = Arena.Start(20);
        NPC npc = Object.FindObjectOfType<NPC>();
        // Moving the shop onto the player opens the store in two frames; the store hides the
        // weapon HUD until a press on its background closes it.
        npc.transform.position = player.transform.position;   // the shop stands where the player is
        Engine.Run(2);
        Assert.Equal((int)NPCState.Open, npc.npcState);
        Assert.True(MainUI.Instance.m_storeBg.activeSelf);
        Assert.False(MainUI.Instance.m_primaryWeapon.activeSelf);

        UIEventListener.Press(MainUI.Instance.m_storeBg);
        Engine.Run(1);
        Assert.Equal((int)NPCState.Close, npc.npcState);
        Assert.False(npc.itemRenderer.Show);
        Assert.False(MainUI.Instance.m_storeBg.activeSelf);
        Assert.True(MainUI.Instance.m_primaryWeapon.activeSelf);
    }

    [Fact]
    public void TheMinimapMarksCharactersAndTheCameraFollowsAndShakes()
    {
        PlayerManager player = Arena.Start(5);
        OrbitGameObject orbit = GameManager.orbit;
        // Five frames in, the camera is still shaking: it stands at the player plus its orbit
        // offset plus the shake, and the ShakeCamera component is gone 60 frames later.
        Assert.NotEqual(0f, orbit.ShakeVal.y);
        Assert.Equal(player.transform.position + orbit.Data.Position + orbit.ShakeVal, orbit.transform.position);
        Engine.Run(60);
        Assert.Null(orbit.GetComponent<ShakeCamera>());
        // The minimap marker is the player's child on layer 8 and floats 10 units above the
        // player.
        Transform marker = player.transform.Cast<Transform>().First(t => t.gameObject.layer == 8);
        Assert.Equal(player.transform.position.y + 10, marker.position.y, 3);
        MiniMapScaler mm = Object.FindObjectOfType<MiniMapScaler>();
        // pixelRect counts y from the bottom, so y = Screen.height - 210 for a 200-pixel-high view
        // puts its top edge 10 pixels below the screen's top, 10 from its left.
        Assert.Equal(new Rect(10, Screen.height - 210, 200, 200).ToString(), mm.MiniMapCamera.pixelRect.ToString());
        Assert.Same(Object.FindObjectOfType<StyleManager>().GetSkin(0), mm.Skin);
    }

    [Fact]
    public void TheEditorMenuEntriesDoWhatTheySay()
    {
        PlayerManager player = Arena.Start(20);
        // TestLevelUp takes the player from level 1 to 2, and TestDialogLong fills the bubble with
        // 47 x's that hide again within 300 frames.
        Menu("Player(Clone)", "TestLevelUp");
        Assert.Equal(2, player.characterStatus.LEVEL);
        Menu("Player(Clone)", "TestDialogLong");
        Transform bubble = player.transform.Find("CharacterHUD(Clone)/text_bubble");
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Equal(new string('x', 47), L(bubble, "l_info").text);
        Engine.Run(300);
        Assert.False(bubble.gameObject.activeSelf);
        Menu("LevelExp", "TestShoeHpInfo");
        Assert.Equal("HP上限提升到180", GameObject.Find("l_hpInfo").GetComponent<UILabel>().text);
        Menu("AnimTest", "ATTACK");
        Engine.Run(2);
        Animator anim = GameObject.Find("AnimTest").GetComponent<Animator>();
        Assert.True(anim.GetCurrentAnimatorStateInfo(1).IsName("Attack"));
        Menu("AnimTest", "ChangeSpeed");
        // ChangeSpeed sets the override controller's atk_gun clip to 120 frames per second.
        Assert.Equal(120f, ((AnimatorOverrideController)anim.runtimeAnimatorController)["atk_gun"].frameRate);
        Menu("NavTest", "IntoNavTest");
        Engine.Run(50);
        Assert.True(GameManager.orbit.bNavTestMode);
        // In nav test mode the camera stands 7.57 along x from the player, checked to one decimal.
        Assert.Equal(player.transform.position.x + 7.57f, GameManager.orbit.transform.position.x, 1);
    }

    [Fact]
    public void TheSceneMoversMove()
    {
        PlayerManager player = Arena.Start(5);
        Transform tp = GameObject.Find("Teleporter").transform;
        tp.position = player.transform.position;   // the teleporter where the player stands
        Vector3 cloud = GameObject.Find("Cloud").transform.position, fps = GameObject.Find("FPSRig").transform.position;
        UISprite book = GameObject.Find("FlipBook").GetComponent<UISprite>();
        Transform coin = GameObject.Find("Floor/Coin").transform; float turn = coin.eulerAngles.y;
        // W and Space are held for 50 frames, long enough for the rig, the cloud, the coin and the
        // flip book to move.
        Input.SetKey(KeyCode.W, true); Input.SetKey(KeyCode.Space, true);
        Engine.Run(50);
        Input.SetKey(KeyCode.W, false); Input.SetKey(KeyCode.Space, false);
        Assert.Equal(cloud.z + 1f, GameObject.Find("Cloud").transform.position.z, 2);
        Assert.Equal(fps.z + 5f, GameObject.Find("FPSRig").transform.position.z, 1);
        Assert.True(GameObject.Find("FPSRig").GetComponent<Animator>().GetBool("Running"));
        Assert.StartsWith("frame", book.spriteName);
        // DeltaAngle takes the shortest signed turn, so a coin going from 350 to 80 degrees still
        // counts as 90.
        Assert.Equal(90f, Mathf.DeltaAngle(turn, coin.eulerAngles.y), 1);
        Assert.Equal(tp.Find("TeleporterExit").position, player.transform.position);
        Assert.Equal(new Vector3(0, 0, 2), GameObject.Find("Smoke").GetComponent<PigeonCoopToolkit.Effects.Trails.SmokePlume>().ConstantForce);
        // 2 times the square root of 3 is about 3.464; the flames' start size must match it to
        // three decimals.
        Assert.Equal(2f * Mathf.Sqrt(3), GameObject.Find("Flames").GetComponent<ParticleSystem>().startSize, 3);
        // 3000 is Unity's transparent render queue.
        Assert.Equal(3000, GameObject.Find("Water").GetComponent<Renderer>().sharedMaterial.renderQueue);
        Rect view = GameObject.Find("ViewportCamera").GetComponent<Camera>().rect;
        Assert.True(view.width > 0 && view.height > 0 && view.width < 1);
    }

    [Fact]
    public void TheFlipBookTurnsOncePerTick()
    {
        Arena.Start(5);
        UISprite book = GameObject.Find("FlipBook").GetComponent<UISprite>();
        int turns = 0; string shown = book.spriteName;
        for (int i = 0; i < 100; i++)   // two seconds
        {
            Engine.Run(1);
            if (book.spriteName != shown) { turns++; shown = book.spriteName; }
        }
        // Two seconds over the tick time gives the expected turns: a tick of 0.1 means 20 turns,
        // with one decimal of precision.
        Assert.Equal(2f / book.GetComponent<SequenceFrame>().m_TickTime, turns, 1);
    }

    [Fact]
    public void TheSceneDestroyersRemoveTheirObjects()
    {
        Arena.Start(5);
        // Five frames are enough for the crate to be destroyed and exactly three gold pieces to
        // lie within 8 units of (15, 4, 0).
        Assert.Null(GameObject.Find("Crate"));
        System.Func<int> dropped = () => Object.FindObjectsOfType<GoldMp>().Count(g => Vector3.Distance(g.transform.position, new Vector3(15, 4, 0)) < 8);
        Assert.Equal(3, dropped());
        Assert.False(GameObject.Find("EnemySpawner"));
        Engine.Run(150);
        // After 150 more frames those gold pieces, the flash and the leaf are gone; Find returns
        // null, which converts to false.
        Assert.Equal(0, dropped());
        Assert.False(GameObject.Find("Flash"));
        Assert.False(GameObject.Find("Leaf"));
    }
}
