/*
 * Runs the game as a separate player process and checks the new-player guide from the main scene
 * through chapter and gate choice and the game itself, up to the online difficulty choice. It also
 * checks when the guide is shown again on a relaunch.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The first-run tutorial through the start.
/// </summary>
public class TutorialTests
{
    /// <summary>
    /// Appended to a script, this prints the current guide tip as its name followed by the quoted
    /// text.
    /// </summary>
    const string Tip = "\nshow NewPlayerGuid/MainPanel/Txt_GuidTip";

    [Fact]
    public void ANewPlayerIsGuidedAcrossTheThreeScenes()
    {
        Player player = Harness.Launch(newPlayer: true);
        string shown = player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1" + Tip + "\nclick Btn_Local\nwait 0.1" + Tip + "\nclick Btn_ZJ1" + Tip + "\nclick Gate1" + Tip);
        Assert.Contains("Txt_GuidTip \"欢迎来到24点大笔斗，首先，我们来熟悉一下基本的操作，请进入训练吧！\"", shown);
        Assert.Contains("Txt_GuidTip \"游戏难度随着章节不断提升，请选择第一章节！\"", shown);
        Assert.Contains("Txt_GuidTip \"在一个章节中，通关前面一关，才能解锁下一关，让我们进入第一个关卡吧！\"", shown);
        Assert.EndsWith("Txt_GuidTip \"欢迎来到游戏界面，这里四个按钮为数字按钮，用于选择想要计算的数字。\"\n", shown);
        shown = player.Run("tap\nwait 0.1" + Tip + "\ntap\nwait 0.1\ntap\nwait 0.1\ntap\nwait 0.1\ntap\nwait 0.1" + Tip + "\ntap\nwait 0.1" + Tip + "\nshow NewPlayerGuid/MainPanel/SX1");
        Assert.Contains("Txt_GuidTip \"这四个按钮为操作按钮，用于将数字进行运算，接下来，我们来对游戏进行实操。\"", shown);
        Assert.Contains("Txt_GuidTip \"接下来，让我们开始进行游戏教程吧！\"", shown);
        Assert.EndsWith("Txt_GuidTip \"依次选择：数字1-操作乘-数字7，即可得到数字7.\"\nSX1\n", shown);
        // Follows the guide's three merges, 1 times 7, 7 times 2 and 14 plus 10, to finish the
        // first gate.
        shown = player.Run("click btn_Number1\nclick btn_SymbolMul\nclick btn_Number2" + Tip + "\nshow NewPlayerGuid/MainPanel/SX2\nclick btn_Number2\nclick btn_SymbolMul\nclick btn_Number3" + Tip
            + "\nclick btn_Number3\nclick btn_SymbolAdd\nclick btn_Number4" + Tip + "\nclick Btn_GoToMenu" + Tip + "\nclick Btn_ReturnMain\nwait 0.1" + Tip);
        Assert.Contains("Txt_GuidTip \"依次选择：数字7-操作乘-数字2，即可得到数字14.\"\nSX2", shown);
        Assert.Contains("Txt_GuidTip \"依次选择：数字14-操作加-数字10，即可得到数字24.\"", shown);
        Assert.Contains("Txt_GuidTip \"这样，我们就顺利过关啦，接下来，我们尝试一下联机对战吧！\"", shown);
        Assert.Contains("Txt_GuidTip \"返回到主页面。\"", shown);
        Assert.EndsWith("Txt_GuidTip \"进入联机对战。\"\n", shown);
        shown = player.Run("click Btn_OnLine\nwait 0.1" + Tip + "\nclick Btn_Difficulty0\nshow NewPlayerGuid");
        // The Replace strips a line printed by the match request, so the check can require that
        // the guide object is gone right after the difficulty click. IsNewPlayer is then 1.
        Assert.EndsWith("Txt_GuidTip \"联机对战总共划分为5个难度，可以根据自己的想法来挑战呦，请选择简单模式开始匹配。\"\n[audio] Audio/NormalButtonClick\nEasy\n[player] no object NewPlayerGuid\n", shown.Replace("更新接口调用,房间号：\n", ""));
        Assert.Equal(1, PlayerPrefs.GetInt("IsNewPlayer"));
        // Cancels the match that the difficulty click started.
        player.Run("wait 0.1\nclick Btn_Cancel\nwait 0.1");
    }

    [Fact]
    public void AReturningPlayerSeesNoGuideAndOneWhoQuitStartsAgain()
    {
        Player player = Harness.Launch(newPlayer: true);
        player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1\nclick Btn_Local\nwait 0.1");
        // The earlier run quit partway through the guide, so a relaunch shows the first tip again.
        // Only IsNewPlayer set to 1 removes the guide.
        player = Harness.Launch(fresh: false);
        Assert.EndsWith("Txt_GuidTip \"欢迎来到24点大笔斗，首先，我们来熟悉一下基本的操作，请进入训练吧！\"\n", player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1" + Tip));
        PlayerPrefs.SetInt("IsNewPlayer", 1);
        player = Harness.Launch(fresh: false);
        Assert.EndsWith("[scene] MainScene\n[player] no object NewPlayerGuid\n", player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1\nshow NewPlayerGuid"));
    }
}
