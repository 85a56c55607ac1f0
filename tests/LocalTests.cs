/*
 * Plays the local puzzle mode through the player's command script, launching fresh for each test
 * and asserting on the printed scene tree, audio and log lines. Some tests set PointGameDataMgr
 * state directly to reach a case quickly. Levels are picked from the loaded gate data, and merges
 * are made by clicking a number, an operator and a second number.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The local puzzle mode through the start.
/// </summary>
public class LocalTests
{
    const string Grid = "UICanvas/MainPanel/SV_GateSelected/Viewport/Content/";
    /// <summary>
    /// Solves level 1, {1, 7, 2, 10}. Each merge lands on the second button clicked, so 1×7 puts 7
    /// on button 2, 7×2 puts 14 on button 3, and 14+10 puts 24 on button 4; the wait lets the
    /// result effect play.
    /// </summary>
    const string SolveLevel1 = "click btn_Number1\nclick btn_SymbolMul\nclick btn_Number2\nclick btn_Number2\nclick btn_SymbolMul\nclick btn_Number3\nclick btn_Number3\nclick btn_SymbolAdd\nclick btn_Number4\nwait 0.6";

    static PointGameDataMgr Data
    {
        get { return UnitySingleton<PointGameDataMgr>.Instance; }
    }

    [Fact]
    public void LevelSelectOpensLevelsInOrder()
    {
        Player player = Harness.Launch();
        // Before anything is passed only Gate1 is open, so the click on Gate2 is refused and the
        // button shows its lock.
        string shown = player.Run("wait 0.2\nclick Gate2\nshow " + Grid + "Row0/Gate2");
        Assert.Contains("[player] Gate2 can't be clicked", shown);
        Assert.Contains("Gate2 (disabled)\n  Img_Lock", shown);
        shown = player.Run("click Gate1\n" + SolveLevel1 + "\nclick Btn_GoToMenu\nshow " + Grid + "Row0");
        Assert.Contains("Gate1\n    PassGate\n      Txt_Gate \"1\"\n      Img_gou", shown);
        Assert.Contains("Gate2\n    PassGate\n      Txt_Gate \"2\"\n  Gate3 (disabled)", shown);
        // After Btn_ZJ2, Gate1 shows no tick, so passes are kept separately for each chapter
        // index.
        shown = player.Run("click Btn_ZJ2\nshow " + Grid + "Row0/Gate1\nclick Btn_ReturnMain\nwait 0.1");
        Assert.Contains("Gate1\n  PassGate\n    Txt_Gate \"1\"\n", shown);
        Assert.DoesNotContain("Img_gou", shown);
        Assert.Contains("[scene] MainScene", shown);
    }

    [Fact]
    public void PlayingALevelMergesUndoesAndPasses()
    {
        Player player = Harness.Launch();
        // With no operator chosen, the later number clicks only move the selection, which ends on
        // button 3.
        string shown = player.Run("wait 0.2\nclick Gate1\nclick btn_Number1\nclick btn_Number1\nclick btn_Number2\nclick btn_Number3\nshow MainGameButton");
        Assert.Contains("btn_Number2\n    Text_One \"7\"\n  btn_Number3 (selected)", shown);
        shown = player.Run("click btn_SymbolDiv\nclick btn_Number2\nshow MainGameButton\nclick btn_BackClick\nshow MainGameButton");
        // The output is split at the first click sound: the 2÷7 merge on button 2 must appear
        // before it, and the restored 1, 7, 2 after it.
        Assert.Contains("btn_Number2\n    Text_Two\n      Text_Up \"2\"\n      Text_Down \"7\"\n  btn_Number4", shown.Substring(0, shown.IndexOf("[audio] Audio/NormalButtonClick")));
        Assert.Contains("btn_Number1\n    Text_One \"1\"\n  btn_Number2\n    Text_One \"7\"\n  btn_Number3\n    Text_One \"2\"", shown.Substring(shown.IndexOf("[audio] Audio/NormalButtonClick")));
        shown = player.Run("click btn_Number1\nclick btn_SymbolAdd\nclick btn_Number2\nclick Btn_ResetGame\nshow MainGameButton/btn_Number2");
        Assert.Contains("Text_One \"7\"", shown);
        // Adding everything gives 1+7=8, 8+2=10 and 10+10=20, which misses 24 and fails the level.
        shown = player.Run("click btn_Number1\nclick btn_SymbolAdd\nclick btn_Number2\nclick btn_Number2\nclick btn_SymbolAdd\nclick btn_Number3\nclick btn_Number3\nclick btn_SymbolAdd\nclick btn_Number4\nwait 0.6\nshow ResultEffect");
        Assert.Contains("[audio] Audio/GateFail", shown);
        Assert.Contains("Img_FailTip", shown);
        shown = player.Run("click Btn_ResetGame\n" + SolveLevel1 + "\nshow GamePanel");
        Assert.Contains("[audio] Audio/GateVecotr", shown);
        Assert.Contains("Btn_NextGate", shown);
        Assert.Contains("Img_VectorTip", shown);
        shown = player.Run("click btn_Question\nshow TipCanvas\nclick Btn_Back\nclick Btn_NextGate\nshow Txt_CurCustomPass\nclick Btn_GoToMenu\nshow UICanvas/MainPanel");
        Assert.Contains("TipPanel", shown);
        Assert.Contains("Txt_CurCustomPass \"2\"", shown);
        Assert.Contains("SV_GateSelected", shown);
    }

    [Fact]
    public void DividingByZeroShowsTheErrorForASecond()
    {
        Player player = Harness.Launch();
        // Picks the first level (1-based) whose four numbers hold exactly three distinct values,
        // so that one value appears twice. With {3, 5, 3, 8}, a = 1 and b = 3 are the pair and c =
        // 2.
        int level = Enumerable.Range(0, 240).First(i => Data.gateData.pointDataitems[0, i].numbers.Distinct().Count() == 3) + 1;
        int[] numbers = Data.gateData.pointDataitems[0, level - 1].numbers;
        int a = System.Array.IndexOf(numbers, numbers.GroupBy(n => n).First(g => g.Count() == 2).Key) + 1;
        int b = System.Array.LastIndexOf(numbers, numbers[a - 1]) + 1;
        int c = Enumerable.Range(1, 4).First(i => i != a && i != b);
        // a minus b leaves 0 on button b, and dividing c by that 0 raises the error; 1.5 s later
        // ResultEffect is empty again.
        string shown = player.Run("wait 0.2\ncall UICanvas EnterGate " + level + "\nclick btn_Number" + a + "\nclick btn_SymbolRed\nclick btn_Number" + b
            + "\nclick btn_Number" + c + "\nclick btn_SymbolDiv\nclick btn_Number" + b + "\nwait 0.6\nshow ResultEffect\nwait 1.5\nshow ResultEffect");
        Assert.Contains("[audio] Audio/Warning", shown);
        Assert.Contains("ResultEffect\n  Img_ErrorTip\n    Text\n", shown);
        Assert.EndsWith("\nResultEffect\n", shown);
    }

    [Fact]
    public void PastTheLastLevelTheNextChapterIsOffered()
    {
        Player player = Harness.Launch();
        player.Run("wait 0.2");
        // Marks level 240 as passed in the current chapter, so that level's next button reaches
        // the end-of-chapter prompt.
        Data.curGateIndex = 240;
        Data.PassGate();
        string shown = player.Run("call UICanvas EnterGate 240\nclick Btn_NextGate\nshow PassAllGateTip\nclick PassAllGateTip/Btn_Ok\nshow Img_Bg");
        Assert.Contains("\"恭喜你完成了本章节!是否进入下一章?\"", shown);
        // Accepting the prompt opens chapter 2 at level 1.
        Assert.Equal((2, 1), (Data.curZJIndex, Data.curGateIndex));
        // In chapter 6 the prompt only congratulates, and accepting it leaves chapter and level
        // unchanged.
        Data.curZJIndex = 6;
        Data.curGateIndex = 240;
        Data.PassGate();
        shown = player.Run("call UICanvas EnterGate 240\nclick Btn_NextGate\nshow PassAllGateTip\nclick PassAllGateTip/Btn_Ok");
        Assert.Contains("\"恭喜你完成了本章节!\"", shown);
        Assert.Equal((6, 240), (Data.curZJIndex, Data.curGateIndex));
    }

    [Fact]
    public void HintsShowTheTipUntilNoneAreLeftThenAnAdAddsThree()
    {
        Player player = Harness.Launch();
        string shown = player.Run("wait 0.2\nclick Gate1\nclick Btn_GetTip\nwait 0.1\nclick Btn_GetTip\nwait 0.1\nshow Img_Bg\nshow Btn_GetTip");
        Assert.Contains("Txt_Answer \"" + Data.GetTip() + "=24\"", shown);
        Assert.Contains("Txt_Count \"2\"", shown);
        // Each reset lets the next hint spend another count. The sequence ends at 0 with the ad
        // offer shown, and 1.5 s later the count is back at 3.
        shown = player.Run("click Btn_ResetGame\nclick Btn_GetTip\nwait 0.1\nclick Btn_ResetGame\nclick Btn_GetTip\nwait 0.1\nclick Btn_ResetGame\nclick Btn_GetTip\nwait 0.2\nshow OtherButton\nwait 1.5\nshow Btn_GetTip");
        Assert.Contains("Txt_Count \"0\"", shown);
        Assert.Contains("Img_tipAddBg", shown);
        Assert.Contains("[ad] Example show reward video", shown);
        Assert.EndsWith("Btn_GetTip\n  Txt_Count \"3\"\n", shown);
    }

    [Fact]
    public void ThePassBoardListsTenRowsAndTheRank()
    {
        Player player = Harness.Launch();
        string shown = player.Run("wait 0.2\nclick Gate1\n" + SolveLevel1 + "\nclick Btn_GoToMenu\nclick Btn_PHB\nwait 0.1\nshow PHBCanvas");
        // Ten row clones are expected along with the placeholder text, and the player's own row
        // shows one level passed.
        Assert.Equal(10, Regex.Matches(shown, "PHBItem\\(Clone\\)").Count);
        Assert.Contains("暂时无人上榜", shown);
        Assert.Matches("Txt_UserName \"" + Data.UserName + "\"\n *Txt_scoreTip \"通关数:1\"", shown);
        Assert.Matches("Text \"您的当前排名为：\\d+\"", shown);
    }

    [Fact]
    public void TheGeneratorLogsSolvableSetsWithTrueFormulas()
    {
        Player player = Harness.Launch();
        // Only log lines made of four single digits, a colon and a formula are checked, each
        // against its own digits.
        MatchCollection lines = Regex.Matches(player.Run("wait 0.2\nadd UICanvas PointCreator"), "^(\\d)(\\d)(\\d)(\\d):(.*)$", RegexOptions.Multiline);
        Assert.NotEmpty(lines);
        foreach (Match m in lines)
        {
            Assert.True(Formula.Makes24(m.Groups[5].Value, Enumerable.Range(1, 4).Select(i => int.Parse(m.Groups[i].Value)).ToArray()), m.Value);
        }
    }
}
