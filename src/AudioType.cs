/// <summary>
/// The game's sounds; each names its clip under Resources/Audio.
/// </summary>
public enum AudioType
{
    NormalButtonClick,
    NumberButtonClick,
    GateFail,
    GateVecotr,
    Warning,
    Timer,
    GameOnlineVector,
    GameOnlineFail
}
