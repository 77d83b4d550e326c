using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    static UILabel L(Transform t, string path) { return t.Find(path).GetComponent<UILabel>(); }

    [Fact]
    public void TheRankingFillsTheTopFiveAndCollapsesToThePlayersRow()
    {
        PlayerManager player = Arena.Start(300);
        MainUI ui = MainUI.Instance;
        var ranks = CharacterArray.GetPrefixRankCast(5).ToList();
        Assert.True(ranks.Count > 1);
        Assert.Equal(ranks[0].m_name, ui.rName1.text);
        Assert.Equal(ranks[0].Score.ToString(), ui.rCount1.text);
        CharacterRank me = CharacterArray._GetRankInfo("Player");
        Assert.Equal((me.rank + 1) + ". Player", ui.pName.text);
        Transform panel = ui.m_rank.transform;
        Assert.Equal(ranks[1].m_name, L(panel, "Rank2/PlayerLabel").text);
        Assert.Equal(400, panel.Find("Rank1/Bg_total").GetComponent<UISprite>().width);

        UIEventListener.Press(GameObject.Find("btn_change"));
        Engine.Run(30);
        Assert.Equal(311f, panel.localPosition.y, 1);
        Assert.Equal("Player", L(panel, "Rank10/PlayerLabel").text);
    }
}
