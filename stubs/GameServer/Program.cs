// Stand-in for the game's server: `dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080`
// (add --MatchSeconds N for another match time).
GameServer.GameServerHost.Create(args).Run();
