using System;

/// <summary>
/// The start: `dotnet run --project example`, with the server stand-in running and GAME_SERVER
/// pointing at it. Loads LoginScene, then runs one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player player = new Player();
        player.Launch();
        string line;
        while (!player.Ended && (line = Console.ReadLine()) != null)
        {
            player.Execute(line);
        }
    }
}
