using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Test helper: a second player, the start run as its own process against the same server
/// stand-in, as a second phone would be.
/// </summary>
public sealed class RemotePlayer : IDisposable
{
    readonly Process process;

    public RemotePlayer()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["GAME_SERVER"] = WebURL.BaseURL;
        start.Environment["ANDROID_ID"] = Guid.NewGuid().ToString();
        string ownPrefs = Environment.GetEnvironmentVariable("PLAYERPREFS");
        start.Environment["PLAYERPREFS"] = Harness.NewPrefs();
        Environment.SetEnvironmentVariable("PLAYERPREFS", ownPrefs);
        process = Process.Start(start);
    }

    /// <summary>
    /// Runs commands and returns what was printed once they are done.
    /// </summary>
    public string Run(string commands)
    {
        process.StandardInput.WriteLine(commands + "\nshow __done__");
        process.StandardInput.Flush();
        StringBuilder output = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "[player] no object __done__")
        {
            output.Append(line).Append('\n');
        }
        return output.ToString();
    }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}
