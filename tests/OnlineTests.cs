using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The online mode through the start: matching, AI and two-player fights, results and the wins
/// board.
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// Reaches the difficulty menu from a fresh launch; the last second lets the menu finish
    /// sliding in.
    /// </summary>
    const string ToOnline = "wait 0.1\nclick Btn_ReturnMain\nwait 0.1\nclick Btn_OnLine\nwait 1";

    static OnLineDataMgr Online
    {
        get { return OnLineDataMgr.Instance; }
    }

    static string Solve(Player player)
    {
        // Clicks out the current puzzle from its numbers, then waits 1.6 s for the result to
        // settle and the next puzzle to load.
        return player.Run(Solver.Clicks(Online.pointDataItems[Online.curSelfProcess].numbers) + "wait 1.6");
    }

    /// <summary>
    /// From the difficulty menu to the start of an AI fight: five polls 3 s apart, the cancel, the
    /// 2 s match notice; the AI's clock starts here, the player's after the 3 s countdown.
    /// </summary>
    static string StartAiFight(Player player, int difficulty)
    {
        // 17.1 s is five 3 s polls, the 2 s notice and 0.1 s of margin.
        return player.Run("click Btn_Difficulty" + difficulty + "\nwait 17.1");
    }

    [Fact]
    public void TheMenuSlidesInAndMatchingFallsBackToAMaskedAi()
    {
        Player player = Harness.Launch();
        player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1\nclick Btn_OnLine\nwait 0.02");
        // Just after opening, Btn_Difficulty4 is still off to the left; a second later it has slid
        // to x = 0.
        Assert.True(Player.Find("Btn_Difficulty4").transform.localPosition.x < -600);
        string shown = player.Run("wait 1\nshow Txt_CurTip\nclick Btn_Difficulty3\nwait 0.6\nshow GameStartTipPanel");
        Assert.Equal(0, Player.Find("Btn_Difficulty4").transform.localPosition.x);
        Assert.Contains("Txt_CurTip \"当前胜场：0\"", shown);
        Assert.Contains("Txt_MatchingTip \"正在匹配对战中.\"", shown);
        Assert.Contains("Txt_Title \"困难模式\"\n  Btn_Cancel", shown);
        // Together the waits span five polls, after which the match falls back to an AI whose name
        // shows two digits, three stars and two digits.
        shown += player.Run("wait 14.6\nshow MatchInfo");
        Assert.Equal(5, Regex.Matches(shown, "更新接口调用").Count);
        Assert.Contains("匹配失败,进入AI对局", shown);
        Assert.Matches("Txt_EnemyName \"\\d\\d\\*\\*\\*\\d\\d\"", shown);
        shown = player.Run("wait 1.9\nshow ReadyCanvas\nwait 3.1\nshow Img_TimerBg");
        // The ready countdown starts at 3, and just after it ends the fight timer reads 179.
        Assert.Contains("Number sprite=3", shown);
        Assert.Contains("Txt_Timer \"179\"", shown);

        player = Harness.Launch();
        // Cancelling during matching returns to the menu, and 20 s later no fight has started.
        shown = player.Run(ToOnline + "\nclick Btn_Difficulty1\nwait 0.1\nclick Btn_Cancel\nwait 0.1\nshow MatchCanvas\nwait 20\nshow GameCanvas");
        Assert.Contains("取消成功", shown);
        Assert.Contains("MatchCanvas\n", shown);
        Assert.DoesNotContain("GameStartTipPanel\n", shown);
        Assert.DoesNotContain("GamePanel", shown);
    }

    [Fact]
    public void AnAiFightWonByTenSolvedIsCountedAndShownOnTheBoard()
    {
        Player player = Harness.Launch();
        player.Run(ToOnline);
        StartAiFight(player, 0);
        // The 3 s countdown must pass before clicks count.
        player.Run("wait 3");
        for (int i = 0; i < 10; i++)
        {
            Assert.Contains(Online.pointDataItems[i], Band(i));
        }
        string shown = Solve(player) + player.Run("show SelfProgress\nshow DebugText");
        Assert.Contains("Txt_passTip \"1/10\"", shown);
        // DebugText shows the tip of the puzzle now being played, here the second.
        Assert.Contains("DebugText \"" + Online.pointDataItems[1].tip + "\"", shown);
        for (int i = 1; i < 10; i++)
        {
            shown = Solve(player);
        }
        // After the tenth answer, leaving through the return dialog shows the win rather than a
        // loss.
        shown += player.Run("click Btn_GoToMenu\nclick ReturnTip/Btn_Ok\nwait 1.6\nshow GameResPanel");
        Assert.Contains("[audio] Audio/GameOnlineVector", shown);
        Assert.DoesNotContain("GameOnlineFail", shown);
        Assert.EndsWith("GameResPanel\n  Btn_Return\n  Img_Vector\n", shown);
        shown = player.Run("click Btn_Return\nshow Txt_CurTip\nshow GameCanvas\nclick Btn_PHB\nwait 0.1\nshow PHBCanvas");
        Assert.Contains("Txt_CurTip \"当前胜场：1\"\nGameCanvas\n", shown);
        Assert.Equal(10, Regex.Matches(shown, "PHBItem\\(Clone\\)").Count);
        // The player's row on the wins board shows one win and the avatar texture.
        Assert.Matches("Txt_UserName \"" + UnitySingleton<PointGameDataMgr>.Instance.UserName + "\"\n *Txt_scoreTip \"胜场数:1\"\n *Rimg_Icon texture=avatar.png", shown);
        Assert.Matches("Text \"您的当前排名为：\\d+\"", shown);
    }

    /// <summary>
    /// The 24 easy puzzles that the band-th question is drawn from.
    /// </summary>
    static PointGame24.PointDataItem[] Band(int band)
    {
        PointGame24.PointDataItem[] items = new PointGame24.PointDataItem[24];
        for (int j = 0; j < 24; j++)
        {
            // Band b is rows b*24 to b*24+23 of the first online table, so band 2 is items 48 to
            // 71.
            items[j] = UnitySingleton<PointGameDataMgr>.Instance.onlineData.pointDataitems[0, band * 24 + j];
        }
        return items;
    }

    [Fact]
    public void TheAiKeepsItsPaceAndTheClockDecides()
    {
        Player player = Harness.Launch();
        player.Run(ToOnline);
        StartAiFight(player, 0);
        // Easy: the first answer comes 4 s after the start plus 10 to 25 s, the second 1.5 s plus
        // another 10 to 25 s after it: none before 14 s, one or two once 29 s have passed.
        Assert.Contains("Txt_passTip \"0/10\"", player.Run("wait 13.8\nshow EnemyProgress"));
        // 13.8 s comes before the earliest first answer, and 13.8 + 15.4 = 29.2 s is past 29 s.
        Assert.Matches("Txt_passTip \"[12]/10\"", player.Run("wait 15.4\nshow EnemyProgress"));
        // The AI's tenth answer is a loss.
        Online.curEnemyProcess = 9;
        // 28.2 s covers the longest gap between answers, 1.5 + 25 = 26.5 s, plus the 1.6 s before
        // the result panel.
        string shown = player.Run("wait 28.2\nshow GameResPanel");
        Assert.Contains("[audio] Audio/GameOnlineFail", shown);
        Assert.EndsWith("GameResPanel\n  Btn_Return\n  Img_Fail\n", shown);

        // Hell: one answer each by the time-out; the one with more time left at its answer wins.
        player = Harness.Launch();
        player.Run(ToOnline);
        StartAiFight(player, 4);
        player.Run("wait 3");
        Solve(player);
        // 181 s after the countdown passes the 180 s clock, so the time-out decides.
        shown = player.Run("wait 181\nshow EnemyProgress\nshow GameResPanel");
        Assert.Contains("Txt_passTip \"1/10\"", shown);
        Assert.EndsWith("GameResPanel\n  Btn_Return\n  Img_Vector\n", shown);
        // Hell: fewer solved at the time-out loses.
        shown = player.Run("click Btn_Return\nclick Btn_Difficulty4\nwait 17.1\nwait 185\nshow GameResPanel");
        Assert.EndsWith("GameResPanel\n  Btn_Return\n  Img_Fail\n", shown);
    }

    [Fact]
    public void QuittingOrLeavingAnAiFightLoses()
    {
        Player player = Harness.Launch();
        player.Run(ToOnline);
        StartAiFight(player, 1);
        string shown = player.Run("wait 3\nclick Btn_GoToMenu\nshow ReturnTip\nclick ReturnTip/Btn_Cancel\nwait 1\nshow GamePanel/ReturnTip\nshow Txt_Timer");
        Assert.Contains("ReturnTip\n  Btn_Ok\n  Btn_Cancel\n", shown);
        // After the dialog is cancelled, the clock keeps running.
        Assert.EndsWith("[audio] Audio/NormalButtonClick\nTxt_Timer \"178\"\n", shown);
        shown = player.Run("click Btn_GoToMenu\nclick ReturnTip/Btn_Ok\nwait 1.6\nshow GameResPanel");
        Assert.Contains("[audio] Audio/GameOnlineFail", shown);
        Assert.EndsWith("Img_Fail\n", shown);
        // A second fight's clock waits for its own countdown.
        Assert.EndsWith("Txt_Timer \"180\"\n", player.Run("click Btn_Return\nclick Btn_Difficulty1\nwait 19.5\nshow Txt_Timer"));
        // Pausing and resuming the app during the fight also ends it as a loss.
        shown = player.Run("wait 0.5\npause\nresume\nwait 1.6\nshow GameResPanel");
        Assert.EndsWith("Img_Fail\n", shown);
    }

    /// <summary>
    /// The first player opens a room, the second (its own process) joins it; both then count
    /// down to the fight.
    /// </summary>
    static (Player, RemotePlayer) StartTwoPlayerFight()
    {
        Player a = Harness.Launch();
        a.Run(ToOnline + "\nclick Btn_Difficulty2\nwait 0.1");
        RemotePlayer b = new RemotePlayer();
        // The remote player's enemy is this process's user, so its match found the open room; the
        // first player sees its enemy within the next 6 s.
        string shown = b.Run(ToOnline + "\nclick Btn_Difficulty2\nwait 3.1\nshow MatchInfo");
        Assert.Contains("Txt_EnemyName \"" + UnitySingleton<PointGameDataMgr>.Instance.UserName + "\"", shown);
        Assert.Contains("Txt_EnemyName", a.Run("wait 6\nshow MatchInfo"));
        // 5.1 s covers the 2 s match notice and the 3 s countdown on each side.
        a.Run("wait 5.1");
        b.Run("wait 5.1");
        return (a, b);
    }

    [Fact]
    public void TwoPlayersRaceThroughTheSamePuzzles()
    {
        (Player a, RemotePlayer b) = StartTwoPlayerFight();
        using (b)
        {
            // Both sides show the same tip, so they play the same puzzles.
            Assert.Equal(a.Run("show DebugText"), b.Run("show DebugText"));
            Solve(a);
            Assert.Contains("Txt_passTip \"1/10\"", b.Run("wait 3\nshow EnemyProgress"));
            // The remote player is still on its first puzzle, item 0, while this process's Online
            // state has moved on with the first player.
            b.Run(Solver.Clicks(Online.pointDataItems[0].numbers) + "wait 1.6");
            Assert.Contains("Txt_passTip \"1/10\"", a.Run("wait 3\nshow EnemyProgress"));
            string shown = "";
            for (int i = 1; i < 10; i++)
            {
                shown += Solve(a);
            }
            Assert.Contains("[audio] Audio/GameOnlineVector", shown);
            Assert.EndsWith("Img_Vector\n", a.Run("show GameResPanel"));
            // The losing side sees its result after 3.1 s plus the 1.6 s result delay.
            shown = b.Run("wait 3.1\nwait 1.6\nshow GameResPanel");
            Assert.Contains("[audio] Audio/GameOnlineFail", shown);
            Assert.EndsWith("Img_Fail\n", shown);
            Assert.Contains("当前胜场：1", a.Run("click Btn_Return\nshow Txt_CurTip"));
        }
    }

    [Fact]
    public void AtTheServersMatchTimeMoreSolvedWins()
    {
        // A 6 s server match makes the server's clock, not the game's 180 s one, end the fight.
        Harness.StartServer(6);
        try
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            (Player a, RemotePlayer b) = StartTwoPlayerFight();
            using (b)
            {
                Solve(a);
                Assert.True(clock.ElapsedMilliseconds < 6000, "the fight began too late to be decided by the clock");
                // Real time is slept because the server's match time runs on the wall clock, not
                // on stepped frames.
                Thread.Sleep(6500);
                Assert.EndsWith("Img_Vector\n", a.Run("wait 3.1\nwait 1.6\nshow GameResPanel"));
                Assert.EndsWith("Img_Fail\n", b.Run("wait 3.1\nwait 1.6\nshow GameResPanel"));
            }
        }
        finally
        {
            // Puts back the 180 s server for the other tests.
            Harness.StartServer(180);
        }
    }
}
