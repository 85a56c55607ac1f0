/// <summary>
/// The game's scenes; each value is its scene's name.
/// </summary>
public enum GameType
{
    LoginScene,
    MainScene,
    PointGame24_Local,
    PointGame24_OnLine
}
