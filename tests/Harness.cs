using System;
using System.IO;
using System.Linq;
using GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: the server stand-in in-process on 127.0.0.1, the game pointed at it, and frames
/// stepped until a condition holds.
/// </summary>
public static class Harness
{
    static WebApplication server;

    static Harness()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Guid.NewGuid() + ".txt"));
        StartServer(180);
    }

    /// <summary>
    /// (Re)starts the stand-in, forgetting every account and token.
    /// </summary>
    public static void StartServer(int matchSeconds)
    {
        server?.StopAsync().Wait();
        server = GameServerHost.Create(new[] { "--urls", "http://127.0.0.1:0", "--MatchSeconds", matchSeconds.ToString() });
        server.StartAsync().Wait();
        WebURL.BaseURL = server.Urls.First() + "/";
    }

    public static void StepUntil(Func<bool> done, int frames = 200)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Engine.Step(0.02f);
        }
        Assert.True(done());
    }

    public static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(0.02f);
        }
    }

    /// <summary>
    /// Launches the game through the start, fresh: as a new device with new PlayerPrefs (see
    /// NewPrefs).
    /// </summary>
    public static Player Launch(bool agreed = true, bool autoLogin = true, bool fresh = true, bool newPlayer = false)
    {
        if (fresh)
        {
            Environment.SetEnvironmentVariable("ANDROID_ID", Guid.NewGuid().ToString());
            NewPrefs(agreed, autoLogin, newPlayer);
        }
        Player player = new Player();
        Run(player.Launch);
        return player;
    }

    /// <summary>
    /// Points PlayerPrefs at a new file: agreed, the agreement and policy were accepted; autoLogin,
    /// the start may sign in; newPlayer, the tutorial has not been done. Returns the file.
    /// </summary>
    public static string NewPrefs(bool agreed = true, bool autoLogin = true, bool newPlayer = false)
    {
        string file = Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS", file);
        PlayerPrefs.SetInt("PointGame_ReadPrivate", agreed ? 1 : 0);
        PlayerPrefs.SetInt("PointGame_IsLogin", autoLogin ? 1 : 0);
        PlayerPrefs.SetInt("IsNewPlayer", newPlayer ? 0 : 1);
        return file;
    }

    /// <summary>
    /// Runs commands through the start, one a line; returns what was printed.
    /// </summary>
    public static string Run(this Player player, string commands)
    {
        return Run(() =>
        {
            foreach (string line in commands.Split('\n'))
            {
                player.Execute(line);
            }
        });
    }

    static string Run(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Signs in a new device user and makes it the game's user.
    /// </summary>
    public static string NewUser()
    {
        string token = null;
        UnitySingleton<UserAccountMgr>.Instance.SelfLoginToServer(Guid.NewGuid().ToString(), (ok, error) => token = UnitySingleton<UserAccountMgr>.Instance.Token);
        StepUntil(() => token != null);
        UnitySingleton<PointGameDataMgr>.Instance.UserName = null;
        UnitySingleton<PointGameDataMgr>.Instance.InitToken();
        StepUntil(() => UnitySingleton<PointGameDataMgr>.Instance.UserName != null);
        return token;
    }
}
