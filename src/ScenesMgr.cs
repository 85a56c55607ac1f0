using UnityEngine.SceneManagement;

/// <summary>
/// Switches between the game's scenes.
/// </summary>
public class ScenesMgr : UnitySingleton<ScenesMgr>
{
    public void LoadGame(GameType gameType)
    {
        SceneManager.LoadScene(gameType.ToString());
    }
}
