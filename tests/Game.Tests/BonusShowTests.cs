/*
 * Checks that BonusShow shows each queued reward in its own message box before its callback runs,
 * and that Common.FillString leaves a lone $ as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BonusShowTests : GameTest
{
    static string Id(string id)
    {
        return Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id);
    }

    [Fact]
    public void EachRewardShowsInItsOwnBoxThenTheCallbackRuns()
    {
        BonusShow.AddBonus("Coins_120");
        BonusShow.AddBonus("CoinsExp_5_7");
        BonusShow.AddBonus("CreateCardExchange_2_3");
        BonusShow.AddBonus("Mystery");
        int result = -1;
        BonusShow.Show(ret => result = ret);
        List<string> shown = new List<string>();
        // Each box is read and dismissed in turn, and one frame lets the next box take its place;
        // the loop ends when none is left.
        while (World.Ui("Alpha_MsgBox") != null)
        {
            GameObject box = World.Ui("Alpha_MsgBox");
            shown.Add(World.Text(box));
            box.SendMessage("OnClick");
            World.Frames(1);
        }
        Assert.Equal(1, result);
        Assert.Equal(4, shown.Count);
        Assert.Contains(Common.FillString(Id("bonus_Coins"), "120"), shown[0]);
        // CoinsExp_5_7 fills two texts, coins 5 and exp 7, joined by a newline in one box.
        Assert.Contains(Common.FillString(Id("bonus_Coins"), "5") + "\n" + Common.FillString(Id("bonus_Exp"), "7"), shown[1]);
        Assert.Contains(Common.FillString(Id("bonus_CreateCardExchange"), "2", "3"), shown[2]);
        // A name with no known form shows as itself.
        Assert.Contains("Mystery", shown[3]);
    }

    [Fact]
    public void ALoneDollarSignIsLeftAsItIs()
    {
        Assert.Equal("Costs 5 $", Common.FillString("Costs 5 $", "x"));
        // The call runs on a task with a 2000 ms wait, so a FillString that never returns fails
        // the test instead of blocking it.
        Assert.True(System.Threading.Tasks.Task.Run(() => Common.FillString("Save $ now", "")).Wait(2000));
    }
}
