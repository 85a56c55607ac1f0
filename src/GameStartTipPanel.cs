/*
 * Runs the matchmaking screen opened by OpenMatchPanel. ShowCanvas stores the difficulty, clears
 * roomId and starts two coroutines: one adds dots to the tip text, the other polls UpdateMatch
 * until it succeeds or has answered five times. On success the match is marked as not using AI.
 * Otherwise the match is cancelled and an AI opponent gets a random masked name. On both paths
 * ChangeMatchInfo stops the coroutines, waits two seconds, sets up OnLineDataMgr and broadcasts
 * the events that open the game. The cancel button hides the panel only after CancelMatch reports
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PointGame24;

/// <summary>
/// 游戏开始提示面板
/// </summary>
public class GameStartTipPanel : MonoBehaviour
{
    //ui对象
    private Text txt_matchingTip;//匹配中的文字提示
    private Text txt_Title;//难度文字
    private Button btn_cancel;//取消匹配按钮
    private GameObject matchPanel;//匹配面板

    private WaitForSeconds seconds = new WaitForSeconds(0.5f);
    /// <summary>
    /// Indexed by the DiffcultyType value cast to int, so a value of 5 or more throws
    /// IndexOutOfRangeException in ShowCanvas.
    /// </summary>
    private string[] DiffcultyStr = new string[] { "简单模式", "普通模式", "较难模式", "困难模式", "地狱模式" };

    /// <summary>
    /// Measured in seconds. MatchingShow runs MaxMatchTime * 2 half-second ticks, which is 30
    /// ticks, or 15 seconds.
    /// </summary>
    private const int MaxMatchTime = 15;//15s超时时间

    /// <summary>
    /// Both handles are kept so StopCoroutineWithMatch can halt the two loops. Each is null while
    /// its coroutine is not running.
    /// </summary>
    private Coroutine matchCoroutine;
    private Coroutine matchingToServer;

    private Text txt_selfName;
    private Text txt_enemyName;

    private void Awake()
    {
        txt_matchingTip = transform.Find("GameStartTipPanel/Txt_MatchingTip").GetComponent<Text>();
        txt_Title = transform.Find("GameStartTipPanel/Txt_Title").GetComponent<Text>();
        btn_cancel = transform.Find("GameStartTipPanel/Btn_Cancel").GetComponent<Button>();
        btn_cancel.onClick.AddListener(OnCancelClick);
        matchPanel = transform.Find("GameStartTipPanel").gameObject;

        txt_selfName = transform.Find("GameStartTipPanel/MatchInfo/Txt_SelfName").GetComponent<Text>();
        txt_enemyName = transform.Find("GameStartTipPanel/MatchInfo/Txt_EnemyName").GetComponent<Text>();

        EventCenter.AddListener<DiffcultyType>(EventType.OpenMatchPanel, ShowCanvas);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<DiffcultyType>(EventType.OpenMatchPanel, ShowCanvas);

    }

    private void ShowCanvas(DiffcultyType diffcultyType)
    {
        // The difficulty is stored on the shared data manager, and the room id is cleared before
        // any polling starts.
        OnLineDataMgr.Instance.diffcultyType = diffcultyType;
        OnLineDataMgr.Instance.roomId = "";
        txt_Title.text = DiffcultyStr[(int)diffcultyType];

        //初始化默认值
        txt_matchingTip.text = "正在匹配对战中";
        txt_selfName.text = UnitySingleton<PointGameDataMgr>.Instance.UserName;
        matchCoroutine = StartCoroutine(MatchingShow());
        matchingToServer = StartCoroutine(MatchingToServer());
    }

    private IEnumerator MatchingShow()
    {
        int tmpCount = 0;
        // Each tick adds one dot. On the seventh tick tmpCount becomes 7 and the text resets, so
        // the tip cycles from zero to six dots.
        for (int i = 0; i < MaxMatchTime * 2; i++)
        {
            yield return seconds;
            tmpCount++;
            if (tmpCount > 6)
            {
                txt_matchingTip.text = "正在匹配对战中";
                tmpCount = 0;
            }
            else
            {
                txt_matchingTip.text += ".";
            }
        }
    }

    private IEnumerator MatchingToServer()
    {
        int updateCount = 0;
        bool isMatch = false;
        while (!isMatch && updateCount < 5)
        {
            // isMatch and updateCount change only inside this callback. The loop ends after a
            // success, after five callbacks, or when StopCoroutineWithMatch halts it.
            OnLineDataMgr.Instance.UpdateMatch((bool isSuccess, string enemyName, int state) =>
            {
                txt_enemyName.text = enemyName;
                if (enemyName.Length > 4)
                {
                    txt_enemyName.text = enemyName;
                }
                isMatch = isSuccess;
                updateCount++;

                // State 1 stops both coroutines. Any other state shows the panel and the cancel
                // button and hides the opponent name.
                if (state == 1)
                {
                    StopCoroutineWithMatch();
                }
                else
                {
                    txt_enemyName.gameObject.SetActive(false);
                    matchPanel.SetActive(true);
                    btn_cancel.gameObject.SetActive(true);
                }
            });
            if (!isMatch)
            {
                // The coroutine waits only while unmatched. If UpdateMatch answers once per wait,
                // five failed replies reach the fallback below after about fifteen seconds, the
                // same span the dot animation covers.
                yield return new WaitForSeconds(3f);
            }
        }
        if (isMatch)
        {
            // A real opponent was found, so the AI opponent is switched off before the match info
            // changes.
            OnLineDataMgr.Instance.IsUseAI = false;
            Debug.Log("匹配成功");
            StartCoroutine(ChangeMatchInfo());

        }
        else
        {
            //匹配失败，开始机器人对战
            OnLineDataMgr.Instance.CancelMatch(() =>
            {
                // Runs only after CancelMatch calls back. It builds an opponent name from two
                // random digits, "***" and two more digits, such as "37***05".
                OnLineDataMgr.Instance.IsUseAI = true;
                txt_enemyName.text = "";
                for (int i = 0; i < 2; i++)
                {
                    txt_enemyName.text += Random.Range(0, 10).ToString();
                }
                txt_enemyName.text += "***";
                for (int i = 0; i < 2; i++)
                {
                    txt_enemyName.text += Random.Range(0, 10).ToString();
                }
                StartCoroutine(ChangeMatchInfo());
                Debug.Log("匹配失败,进入AI对局");
            });
        }
    }

    /// <summary>
    /// Used by both the matched path and the AI path. It stops the dot animation first, so the
    /// animation cannot overwrite the success text.
    /// </summary>
    private IEnumerator ChangeMatchInfo()
    {
        StopCoroutineWithMatch();
        txt_matchingTip.text = "匹配成功，即将进入对局.";
        txt_enemyName.gameObject.SetActive(true);
        btn_cancel.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        // OnLineDataMgr is set up only after the two-second pause. StartGame then hides this panel
        // and opens the game and ready panels.
        OnLineDataMgr.Instance.InitOnLineDataMgr();
        StartGame();
    }

    private void StartGame()
    {
        matchPanel.SetActive(false);
        EventCenter.Broadcast(EventType.OpenOnLineGameCanvas);
        EventCenter.Broadcast(EventType.OpenReadyPanel);
        OnLineDataMgr.Instance.StartGame();
    }

    private void OnCancelClick()
    {
        Debug.Log("点击取消按钮");
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // The coroutines keep running and the panel stays open until CancelMatch invokes this
        // callback.
        OnLineDataMgr.Instance.CancelMatch(() =>
        {
            StopCoroutineWithMatch();
            matchPanel.SetActive(false);
        });
    }

    /// <summary>
    /// The null checks cover a stop before matching has started and a second call. The handles are
    /// reset, so a later call does nothing.
    /// </summary>
    private void StopCoroutineWithMatch()
    {
        if (matchCoroutine != null)
        {
            StopCoroutine(matchCoroutine);
        }
        if (matchingToServer != null)
        {
            StopCoroutine(matchingToServer);
        }
        matchCoroutine = null;
        matchingToServer = null;
    }
}
