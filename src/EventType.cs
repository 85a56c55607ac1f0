/// <summary>
/// The events broadcast through EventCenter.
/// </summary>
public enum EventType
{
    /// <summary>
    /// Each member keys one entry in EventCenter's table, and all listeners and broadcasts for a
    /// member must share one delegate signature.
    /// </summary>
    ChangeGateItemColor,
    GoToNextGuid,
    OnLineGameOver,
    OnLoginClick,
    OpenMatchPanel,
    OpenOnLineGameCanvas,
    OpenPHBCanvas,
    OpenPointGameCanvas,
    OpenPointUICanvas,
    OpenReadyPanel,
    OpenTipCanvas,
    OpenWaitPanel,
    SetPHBCanvas,
    ShowPrivateZC,
    ShowUserXieYi,
    UpdateCurrentWinCount,
    UpdateEnemyProgress,
    UpdateTipFromAdv
}
