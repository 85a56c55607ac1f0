using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chapter and level select of the local mode: six chapter buttons and a grid of 240 levels in
/// rows, each locked, open or passed.
/// </summary>
public class PointGameUI : MonoBehaviour
{
    private const int GatesPerRow = 5;

    public GameObject gateItemPrefab;

    private GameObject mainPanel;
    private GateItem[] gateItems = new GateItem[PointGameDataMgr.GateCount];

    private void Awake()
    {
        mainPanel = transform.Find("MainPanel").gameObject;
        Transform content = transform.Find("MainPanel/SV_GateSelected/Viewport/Content");
        // Content's children are rows and a row's children are levels, so its first child's first
        // child is level 1.
        Transform row = null;
        for (int i = 0; i < gateItems.Length; i++)
        {
            if (i % GatesPerRow == 0)
            {
                row = new GameObject("Row" + (i / GatesPerRow)).transform;
                row.SetParent(content);
            }
            gateItems[i] = Instantiate(gateItemPrefab, row).GetComponent<GateItem>();
            gateItems[i].gameObject.name = "Gate" + (i + 1);
            gateItems[i].InitItem(i + 1, this);
        }
        for (int i = 1; i <= PointGameDataMgr.ChapterCount; i++)
        {
            int zjIndex = i;
            transform.Find("MainPanel/ZhangJieList/Btn_ZJ" + i).GetComponent<Button>().onClick.AddListener(() => { OnZJClick(zjIndex); });
        }
        transform.Find("MainPanel/Btn_ReturnMain").GetComponent<Button>().onClick.AddListener(OnReturnMainClick);
        transform.Find("MainPanel/Btn_PHB").GetComponent<Button>().onClick.AddListener(OnRankPHBClick);

        EventCenter.AddListener(EventType.OpenPointUICanvas, ShowCanvas);
        RefreshGates();
    }

    private void Start()
    {
        // The progress may still be on its way from the sign-in, so the grid is shown again once
        // it is in.
        UnitySingleton<PointGameDataMgr>.Instance.InitToken(RefreshGates);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.OpenPointUICanvas, ShowCanvas);
    }

    /// <summary>
    /// Called by a level's button: hides the level list and opens the level.
    /// </summary>
    public void EnterGate(int index)
    {
        mainPanel.SetActive(false);
        EventCenter.Broadcast<int>(EventType.OpenPointGameCanvas, index);
    }

    private void ShowCanvas()
    {
        mainPanel.SetActive(true);
        RefreshGates();
        EventCenter.Broadcast(EventType.GoToNextGuid);
    }

    private void OnZJClick(int zjIndex)
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        UnitySingleton<PointGameDataMgr>.Instance.curZJIndex = zjIndex;
        RefreshGates();
        EventCenter.Broadcast(EventType.GoToNextGuid);
    }

    private void RefreshGates()
    {
        for (int i = 0; i < gateItems.Length; i++)
        {
            gateItems[i].SetItemType(UnitySingleton<PointGameDataMgr>.Instance.GetGateMsg(i + 1));
        }
    }

    private void OnReturnMainClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.MainScene);
    }

    private void OnRankPHBClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        EventCenter.Broadcast(EventType.OpenPHBCanvas);
        UnitySingleton<PointGameDataMgr>.Instance.UpdatePassPHBRank((string rankIndex) =>
        {
            // 0 selects the levels-passed board.
            EventCenter.Broadcast<int, string>(EventType.SetPHBCanvas, 0, rankIndex);
        });
    }
}
