// The supply plane: the call button, the flight, the upload, the return and cool-down, a bot's plane.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaneTests
{
    // The arena's three GoldCreator coins (10 Money each), laid at the feet of a character.
    internal static void GiveCoins(GameObject to)
    {
        foreach (GoldMp c in Object.FindObjectOfType<GoldCreator>().GetComponentsInChildren<GoldMp>())
            c.transform.position = to.transform.position;
    }

    // A bot as AutoMP brings one in, with the arena's coins at its feet.
    internal static GameObject BotWithMoney(Vector3 at)
    {
        GameObject bot = (GameObject)Object.Instantiate(Object.FindObjectOfType<AutoMP>().mps[0]);
        bot.transform.position = at;
        GiveCoins(bot);
        return bot;
    }

    // Once the match runs, the player with 30 Money presses the call button as soon as it has slid
    // in (cost 20: 10 stay).
    static PlaneController CallPlane(out PlayerManager player)
    {
        player = Arena.Start(100);
        GiveCoins(player.gameObject);
        Engine.Run(150);
        UIEventListener.Press(GameObject.Find("btn_callPlane"));
        Engine.Run(1);
        return PlaneOf(player.gameObject);
    }

    internal static PlaneController PlaneOf(GameObject target)
    {
        return Object.FindObjectsOfType<PlaneController>().Single(p => p.target == target);
    }

    [Fact]
    public void TheCallButtonShowsTheCostAndSlidesInOnceThePlayerHasMoreMoney()
    {
        PlayerManager player = Arena.Start(10);
        Transform btn = GameObject.Find("btn_callPlane").transform;
        Engine.Run(150);
        Assert.Equal("20", btn.Find("l_amount").GetComponent<UILabel>().text);
        Assert.Equal(-374f, btn.localPosition.x);
        GiveCoins(player.gameObject);
        Engine.Run(150);
        Assert.Equal(30, player.inventory.Money);
        Assert.Equal(152f, btn.localPosition.x, 2);
        Assert.Equal(MainUI.Instance.planeTween.to, MainUI.Instance.planeTween.transform.localPosition);
    }

    [Fact]
    public void PressingTheCallButtonTakesTheCostAndFliesAPlaneInOverThePlayer()
    {
        PlaneController plane = CallPlane(out PlayerManager player);
        Vector3 spot = player.transform.position;
        Assert.Equal(10, player.inventory.Money);
        Assert.True(player.characterStatus.isMovingCandy);
        Assert.True(plane.transform.position.y < spot.y - 30);
        Engine.Run(101);
        Assert.True(Vector3.Distance(spot, plane.transform.position) < 0.01f);
        Assert.True(plane.transform.Find("CandyBox").gameObject.activeSelf);
        Assert.True(AudioController.IsPlaying("Feiji"));
    }

    // The candy that flies up to the plane must not land back in the player's bag.
    [Fact]
    public void EachIntervalInTheRingBanksMoneyAndTheRingSwapsAndFillsOutsideIt()
    {
        PlaneController plane = CallPlane(out PlayerManager player);
        int banked = PlaneMgr.Inst.GetCandyCount(player.gameObject);
        Engine.Run(100 + 109);
        Assert.Equal(8, player.inventory.Money);
        Assert.Equal(banked + 2, PlaneMgr.Inst.GetCandyCount(player.gameObject));
        Assert.Equal(banked + 10, PlaneMgr.Inst.GetAllCandy(player.GetComponent<CharacterCast>().m_name));
        Assert.Equal((banked + 2).ToString(), plane.transform.Find("HUD/l_amount").GetComponent<UILabel>().text);
        Assert.Equal("00:02", plane.transform.Find("HUD/l_time").GetComponent<UILabel>().text);

        CandyBox_Plane box = plane.GetComponentInChildren<CandyBox_Plane>();
        Assert.True(box.OccupyBg.activeSelf);
        Input.SetAxis("Horizontal", 1);
        Engine.Run(60);
        Input.SetAxis("Horizontal", 0);
        Engine.Run(25);
        Assert.False(box.OccupyBg.activeSelf);
        Assert.True(box.exitBg.activeSelf);
        Assert.True(box.progress.fillAmount > 0);
        Input.SetAxis("Horizontal", -1);
        Engine.Run(60);
        Input.SetAxis("Horizontal", 0);
        Engine.Run(25);
        Assert.True(box.OccupyBg.activeSelf);
        Assert.Equal(0, box.progress.fillAmount);
    }

    // Out of the ring longer than maxOutTime; the pooled plane, reused by a bot, no longer carries
    // the player's button's return call.
    [Fact]
    public void ThePlaneFliesBackAfterTheOutTimeAndTheButtonCoolsDownBeforeItIsReady()
    {
        PlaneController plane = CallPlane(out PlayerManager player);
        Transform moving = GameObject.Find("btn_moving").transform;
        Engine.Run(100);
        Input.SetAxis("Horizontal", 1);
        Engine.Run(60);
        Input.SetAxis("Horizontal", 0);
        Engine.Run(520);
        Assert.Null(plane.target);
        Assert.False(player.characterStatus.isMovingCandy);
        Assert.False(plane.transform.Find("CandyBox").gameObject.activeSelf);
        Engine.Run(160);
        Assert.False(plane.gameObject.activeSelf);
        Assert.Equal(152f, moving.localPosition.x, 2);

        GameObject bot = BotWithMoney(new Vector3(45, 3, 20));
        Engine.Run(250);
        Assert.Same(plane, PlaneOf(bot));
        Assert.Null(plane.OnPlaneReturn);

        Engine.Run(1200);
        Assert.Equal(-374f, moving.localPosition.x, 2);
    }

    // A caller that dies during the flight sends the plane back before it arrives; the arrival
    // must not run on the returned plane any more.
    [Fact]
    public void APlaneWhoseCallerDiesDuringTheFlightTurnsBackWithoutArriving()
    {
        Arena.Start(100);
        GameObject bot = BotWithMoney(new Vector3(45, 3, 20));
        Engine.Run(220);
        PlaneController plane = PlaneOf(bot);
        string log = Arena.Logged(() =>
        {
            bot.GetComponent<CharacterStatus>().Dead();
            Engine.Run(200);
        });
        Assert.Null(plane.target);
        Assert.False(plane.transform.Find("CandyBox").gameObject.activeSelf);
        Assert.DoesNotContain("PlaneController", log);
    }

    [Fact]
    public void AStateMachineBotWithMoneyEndsItsPatrolByCallingAPlaneAndWaitsWhileItUploads()
    {
        PlayerManager player = Arena.Start(100);
        GameObject bot = BotWithMoney(player.transform.position + new Vector3(25, 0, 25));   // within the rubber-banding's reach
        Engine.Run(250);
        Assert.True(PlaneOf(bot).gameObject.activeSelf);
        Assert.Equal(10, bot.GetComponent<CharacterInventory>().Money);
        Vector3 spot = bot.transform.position;
        int banked = PlaneMgr.Inst.GetCandyCount(bot);
        Engine.Run(175);
        Assert.Equal(NewAIDesc.TAG_AI_CALLPLANE, bot.GetComponent<NewAIStateMachine>().crtPipe.crtState.tag);
        Assert.Equal(spot, bot.transform.position);
        Assert.True(PlaneMgr.Inst.GetCandyCount(bot) > banked);
        Assert.True(bot.GetComponent<CharacterInventory>().Money < 10);
    }
}
