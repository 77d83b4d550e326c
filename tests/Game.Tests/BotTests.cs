using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class BotTests
{
    static T Bot<T>(string name = null) where T : Component
    {
        return Object.FindObjectsOfType<T>().First(c => name == null || c.GetComponent<CharacterStatus>().Name == name);
    }

    static object Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    // The player stands within Bob's DistanceMoveTo but out of his reach: Bob walks up, then hits.
    [Fact]
    public void TheClassicBotMovesToThePlayerNearbyAndHitsIt()
    {
        PlayerManager player = Arena.Start(50 * 12);   // Bob has come out of its AICreator and reached its map point
        var bob = Bot<AICharacterController>("Bob");
        Assert.False(bob.goToCenter);
        player.transform.position = bob.transform.position + new Vector3(4, 0, 0);
        for (int i = 0; i < 50 * 5 && player.characterStatus.HP == player.characterStatus.HPmax; i++) Engine.Run(1);
        Assert.Equal(player.gameObject, bob.ObjectTarget);
        Assert.InRange(Vector3.Distance(bob.transform.position, player.transform.position), 0f, bob.DistanceAttack + 0.5f);
        Assert.True(player.characterStatus.HP < player.characterStatus.HPmax);
    }

    // Nav's skill (YunXuan) freezes its attack for a while after each cast, and a frozen Nav casts
    // nothing more, so it goes on hitting. BrutalMode: it attacks whenever in reach, not on one roll in four.
    [Fact]
    public void TheNavAgentBotMovesToThePlayerNearbyAndHitsItAgainAndAgain()
    {
        PlayerManager player = Arena.Start(50 * 4);
        var nav = Bot<AINavAgentCharacterController>("Nav");
        nav.BrutalMode = true;
        player.transform.position = nav.transform.position + new Vector3(4, 0, 0);
        int hits = 0;
        for (int i = 0; i < 50 * 10; i++)
        {
            int hp = player.characterStatus.HP;
            Engine.Run(1);
            if (player.characterStatus.HP < hp) hits++;
        }
        Assert.Equal(player.gameObject, nav.ObjectTarget);
        Assert.InRange(Vector3.Distance(nav.transform.position, player.transform.position), 0f, nav.DistanceAttack);
        Assert.True(hits >= 3, hits + " hits");
    }

    // Each nav-agent bot casts its own skill now and then while it attacks: the Medic's heal wave,
    // the Batty's bat form that ends after its exit time, the Mage's bullet that turns the player into "ji".
    [Theory]
    [InlineData("Medic")] [InlineData("Batty")] [InlineData("Mage")]
    public void TheNavAgentBotsCastTheirSkillWhileAttackingThePlayer(string name)
    {
        PlayerManager player = Arena.Start(50 * 10);
        var bot = Bot<CharacterSystem>(name);
        player.transform.position = bot.transform.position + new Vector3(2, 0, 0);
        bot.characterStatus.HP = 50;
        System.Func<bool> cast = name == "Medic" ? () => bot.characterStatus.HP > 50
            : name == "Batty" ? () => bot.subAvatarNM == "bianfu" : () => player.character.subAvatarNM == "ji";
        for (int i = 0; i < 50 * 30 && !cast(); i++) Engine.Run(1);
        Assert.True(cast());
        if (name != "Batty") return;
        Engine.Run(50 * 11);
        Assert.Equal("player", bot.subAvatarNM);
    }

    [Fact]
    public void TheStateMachineBotAttacksThePlayerNearbyAndFleesWhenBadlyHurt()
    {
        PlayerManager player = Arena.Start(50 * 12);   // AutoMP's first bot is out, patrolling
        var sm = Bot<NewAIStateMachine>();
        player.transform.position = sm.transform.position + new Vector3(3, 0, 0);
        for (int i = 0; i < 50 * 5 && player.characterStatus.HP == player.characterStatus.HPmax; i++) Engine.Run(1);
        Assert.IsType<AttackEnemy>(sm.crtPipe.crtState);
        Assert.Equal(player.gameObject, sm.crtPipe.crtState.target);
        Assert.True(player.characterStatus.HP < player.characterStatus.HPmax);

        // Its victim still strong, the bot hit down below a third of its HP runs to a flee point.
        sm.GetComponent<CharacterStatus>().ApplayDamage(80, Vector3.zero, player.gameObject);
        Engine.Run(5);
        var flee = (NewAIState)Field(sm.crtPipe, "globalState");
        Assert.Equal(NewAIDesc.TAG_SM_MOVE_FLEE, flee.tag);
        Assert.Contains(Object.FindObjectsOfType<FleePoint>(), p => p.Point == ((ArrivePosition)flee).pos);
    }

    // Each state the pipe puts on top comes by a transition that TransitionConfig lists from the state
    // below or before it: the patrol into the attack, the attack into the break-away; a state with none
    // listed hands back to the patrol. The patrol, paused under the attack, keeps the time it ran.
    [Fact]
    public void TheStateMachineBotTakesOnlyTheTransitionsConfiguredFromItsStateAndTimesItsPatrol()
    {
        PlayerManager player = Arena.Start(50 * 12);
        var sm = Bot<NewAIStateMachine>();
        player.transform.position = sm.transform.position + new Vector3(3, 0, 0);
        var taken = new List<string>();
        float? patrolRan = null;
        NewAIState top = sm.crtPipe.crtState;
        var stack = sm.crtPipe.mStack.ToList();
        for (int i = 0; i < 50 * 20; i++)
        {
            Engine.Run(1);
            Pipe pipe = sm.crtPipe;
            if (top != null && pipe.crtState != null && !stack.Contains(pipe.crtState))
            {
                taken.Add(top.tag + " > " + pipe.crtState.tag);
                if (pipe.crtState is AttackEnemy) patrolRan ??= pipe.mStack[0].runningTime;
            }
            top = pipe.crtState;
            stack = pipe.mStack.ToList();
        }
        Assert.Contains("TAG_SM_MOVE_PATROL > TAG_SM_MOVE_ATTACK", taken);
        Assert.Contains("TAG_SM_MOVE_ATTACK > TAG_SM_MOVE_MOVETO", taken);
        Assert.All(taken, t => Assert.Contains(NewAIDesc.tranditionDesc, d => d.fromTag + " > " + d.toTag == t));
        Assert.True(patrolRan > 0, "the paused patrol ran " + patrolRan);
    }

    [Fact]
    public void TheBehaviourTreeBotWalksToItsNearestFleePoint()
    {
        Arena.Start(50 * 5);
        var tree = Bot<AIRoot>("Tree");
        var move = ((Lit.BT.BTNode)Field(tree, "_root")).children[0];
        var point = (GameObject)Field(move, "arrivePoint");
        Assert.Equal("FleePoints4", point.name);
        Vector3 off = point.transform.position - tree.transform.position; off.y = 0;
        Assert.True(off.magnitude <= 0.2f, "Tree stands " + off.magnitude + " from its flee point");
    }

    [Fact]
    public void OnlyABotFarFromThePlayerIsGivenCandyAndFuryThenCandyBankedOnThePlane()
    {
        PlayerManager player = Arena.Start(1);
        player.transform.position = new Vector3(15, 3, 15);
        Engine.Run(50 * 4);   // Bob (far) and Nav (within minDist) are out
        var far = Bot<CharacterInventory>("Bob");
        var near = Bot<CharacterInventory>("Nav");
        Assert.True(far.Money > 0 && far.furyValue > 0);
        Assert.Equal(0, near.Money);

        player.transform.position = new Vector3(55, 3, 55);   // the far corner: every bot is far now
        Engine.Run(50 * 20);
        Assert.True(near.Money >= 50 && PlaneMgr.Inst.GetCandyCount(near.gameObject) > 0);
    }

    [Fact]
    public void AutoMPSpawnsBotsNamedAlexUntilItsLimit()
    {
        Arena.Start(50 * 12);
        var alex = Bot<NewAIStateMachine>().GetComponent<CharacterCast>();
        Assert.StartsWith("Alex", alex.m_name);
        Assert.Equal(alex.m_name, alex.GetComponent<CharacterStatus>().Name);
        int priority = alex.GetComponent<NavMeshAgent>().avoidancePriority;
        Assert.InRange(priority, 20, 79);
        Assert.Equal(priority, alex.GetComponent<AIBlackBoard>().oriAvoPriority);
        int most = 0;
        for (int i = 0; i < 30; i++) { Engine.Run(50); most = Mathf.Max(most, CharacterArray.count()); }
        Assert.Equal(Object.FindObjectOfType<AutoMP>().MaxLimit, most);
    }

    [Fact]
    public void MonsterWavesAreAnnouncedAndStopAtTheirLimit()
    {
        Arena.Start(50 * 32);
        Assert.Contains("Zombie Attack", MainUI.Instance.m_hudTitle.Showing);
        int most = 0;
        for (int i = 0; i < 35; i++) { Engine.Run(50); most = Mathf.Max(most, MonsterArray.Count()); }
        Assert.Equal(Object.FindObjectOfType<AutoSmallMonster>().MaxLimit, most);
    }
}
