/*
 * Shows the result screen at the end of an online match. An OnLineGameOver event calls
 * ShowGameOverPanel, which ignores repeats until the return button resets isGameOver. It records a
 * win through PointGameDataMgr: a server update for AI matches, AddWinCount otherwise. GameOver
 * then plays the result sound and tells OnLineDataMgr the game has ended. It also starts a
 * coroutine that shows the win or fail image after 1.5 seconds. The return button hides both
 * panels and broadcasts UpdateCurrentWinCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏结算面板
/// </summary>
public class GameResPanel : MonoBehaviour
{
    private bool isWin = false;
    //UI对象
    private Button btn_returnMain;//返回主界面按钮
    private GameObject vectorObj;
    private GameObject failObj;
    private GameObject mainPanel;
    private GameObject mainGame;

    /// <summary>
    /// Blocks repeated game-over broadcasts for one match. Only OnReturnMainClick clears it.
    /// </summary>
    private bool isGameOver;

    private void Awake()
    {
        btn_returnMain = transform.Find("GameResPanel/Btn_Return").GetComponent<Button>();
        btn_returnMain.onClick.AddListener(OnReturnMainClick);

        vectorObj = transform.Find("GameResPanel/Img_Vector").gameObject;
        failObj = transform.Find("GameResPanel/Img_Fail").gameObject;
        mainPanel = transform.Find("GameResPanel").gameObject;
        mainGame = transform.Find("GamePanel").gameObject;

        EventCenter.AddListener<bool>(EventType.OnLineGameOver, ShowGameOverPanel);
    }

    private void OnReturnMainClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        mainPanel.SetActive(false);
        mainGame.SetActive(false);
        EventCenter.Broadcast(EventType.UpdateCurrentWinCount);
        // Cleared here so the next match's result can be shown.
        isGameOver = false;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(EventType.OnLineGameOver, ShowGameOverPanel);
    }

    private void ShowGameOverPanel(bool isWin)
    {
        if (isGameOver)
        {
            return;
        }
        isGameOver = true; 
        if (OnLineDataMgr.Instance.IsUseAI)
        {
            if (isWin)
            {
                //自己有的分数，自增1分，发送给服务器
                UnitySingleton<PointGameDataMgr>.Instance.UpdateWinCountToServer(() => { 
                });
                // The result screen does not wait for the server reply, because the callback
                // passed above is empty.
                GameOver(isWin);
            }
            else
            {
                GameOver(isWin);
            }
        }
        else
        {
            //自己有的分数，自增1分，发送给服务器
            if (isWin)
            {
                UnitySingleton<PointGameDataMgr>.Instance.AddWinCount();
            }
            GameOver(isWin);
        }
    }

    private void GameOver(bool isWin)
    {
        if (isWin)
        {
            UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.GameOnlineVector);
        }
        else
        {
            UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.GameOnlineFail);
        }
        // The result is stored in the field because the delayed coroutine reads it after this
        // method returns. The parameter has the same name as the field, so this. is needed.
        this.isWin = isWin;
        OnLineDataMgr.Instance.GameOver();

        StartCoroutine(ShowGameOverPanel());
    }

    private IEnumerator ShowGameOverPanel()
    {
        yield return new WaitForSeconds(1.5f);

        // Both images are set every time, so a panel reused after an earlier match shows only the
        // current result.
        mainPanel.SetActive(true);
        vectorObj.SetActive(isWin);
        failObj.SetActive(!isWin);
    }
}
