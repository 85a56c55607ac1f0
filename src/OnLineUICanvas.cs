/*
 * Sets up the online mode's menu panel: five difficulty buttons each given a DiffcultyType by
 * index, a button back to the main scene, a leaderboard button and a win-count label that
 * refreshes on UpdateCurrentWinCount. Start slides the difficulty buttons in with staggered
 * tweens, fills in the win count and broadcasts GoToNextGuid. The tweens are kept in a list so a
 * replay can kill the earlier ones first.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnLineUICanvas : MonoBehaviour
{
    /// <summary>
    /// difficultyCount is a const, so these initializers can use it even though it is declared
    /// below them.
    /// </summary>
    RectTransform[] rect_selectedButton = new RectTransform[difficultyCount];
    DifficultySelectedItem[] difficultySelectedItems = new DifficultySelectedItem[difficultyCount];
    const int difficultyCount = 5;

    GameObject uiPanel;
    Button btn_returnMainScene;

    Button btn_rankClick;

    Text txt_curWin;

    Coroutine bannerCor;

    void Awake()
    {
        uiPanel = transform.Find("MainPanel").gameObject;
        for (int i = 0; i < difficultyCount; i++)
        {
            rect_selectedButton[i] = transform.Find("MainPanel/ZhangJieList/Btn_Difficulty" + i).GetComponent<RectTransform>();
            difficultySelectedItems[i] = transform.Find("MainPanel/ZhangJieList/Btn_Difficulty" + i).GetComponent<DifficultySelectedItem>();
            // Button i gets enum value i, so the DiffcultyType order must match Btn_Difficulty0 to
            // Btn_Difficulty4.
            difficultySelectedItems[i].SetDiffcultyType((PointGame24.DiffcultyType)i);
        }

        btn_returnMainScene = transform.Find("MainPanel/Btn_ReturnMain").GetComponent<Button>();
        btn_returnMainScene.onClick.AddListener(OnReturnMainSceneClcik);
        btn_rankClick = transform.Find("MainPanel/Btn_PHB").GetComponent<Button>();
        btn_rankClick.onClick.AddListener(OnRankPHBClick);

        txt_curWin = transform.Find("MainPanel/Img_Bg/Img_Title/Txt_CurTip").GetComponent<Text>();

        EventCenter.AddListener(EventType.UpdateCurrentWinCount, UpdateCurrentWinCount);
    }

    private void OnDestroy()
    {
        if (bannerCor != null)
        {
            StopCoroutine(bannerCor);
        }
        EventCenter.RemoveListener(EventType.UpdateCurrentWinCount, UpdateCurrentWinCount);
    }

    void UpdateCurrentWinCount()
    {
        txt_curWin.text = "当前胜场：" + UnitySingleton<PointGameDataMgr>.Instance.WinAllCount;
    }


    void OnRankPHBClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        EventCenter.Broadcast(EventType.OpenPHBCanvas);
        // The leaderboard canvas opens at once, and SetPHBCanvas fills it with 1 and the rank
        // string when the callback returns.
        UnitySingleton<PointGameDataMgr>.Instance.UpdateVectorPHBRank((string rankIndex) =>
        {
            EventCenter.Broadcast<int, string>(EventType.SetPHBCanvas, 1, rankIndex);
        });
    }

    void OnReturnMainSceneClcik()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.MainScene);
    }


    void Start()
    {

        PlayUIEffect();
        UpdateCurrentWinCount();

        EventCenter.Broadcast(EventType.GoToNextGuid);
    }

    void PlayUIEffect()
    {
        ResetUIEffect();
        for (int i = 0; i < difficultyCount; i++)
        {
            // The durations are 0.5, 0.6, 0.7, 0.8 and 0.9 s, so each lower button arrives
            // slightly later.
            tweens.Add(rect_selectedButton[i].DOLocalMoveX(0f, 0.5f + i * 0.1f));
        }
    }

    void ResetUIEffect()
    {
        for (int i = 0; i < difficultyCount; i++)
        {
            var curTran = rect_selectedButton[i];
            // Each button is shifted 700 units left so its tween slides it back to local x 0. Any
            // tweens from an earlier run are killed so they don't move the buttons at the same
            // time.
            curTran.localPosition -= new Vector3(700, 0, 0);
        }
        foreach (var item in tweens)
        {
            item.Kill();
        }
        tweens.Clear();
    }

    List<Tween> tweens = new List<Tween>();
}
