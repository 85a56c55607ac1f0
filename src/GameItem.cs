using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-selection button that loads the scene for the assigned gameType.
/// </summary>
public class GameItem : MonoBehaviour
{
    public GameType gameType;
    private Button btn_gameItem;

    private void Awake()
    {
        btn_gameItem = transform.GetComponent<Button>();
        btn_gameItem.onClick.AddListener(()=> { OnGameStartClick(); });
    }

    private void OnGameStartClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        UnitySingleton<ScenesMgr>.Instance.LoadGame(gameType);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
