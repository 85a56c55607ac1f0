/*
 * Draws two progress tracks, one for this player and one for the opponent, each as a fill image,
 * an "n/10" label and a flag moved along x. Awake sets one step per track as a tenth of the
 * distance from the flag to its end marker, and remembers the flag's starting position. Updates
 * tween the fill to process/10 and the flag to start plus process times step over 0.3 s. This
 * player's bar is updated by direct calls, and the opponent's bar through the UpdateEnemyProgress
 * event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressPanel : MonoBehaviour
{
    RectTransform selfFlag;
    Text txt_selfProgress;
    Image img_selfProgress;
    RectTransform selfFlagEnd;
    float selfFlagX;
    Vector3 initSelfFlagVec;


    RectTransform enemyFlag;
    Text txt_enemyProgress;
    Image img_enemyProgress;
    RectTransform enemyFlagEnd;
    float enemyFlagX;
    Vector3 initenemyFlagVec;
    private void Awake()
    {
        selfFlag = transform.Find("SelfProgress/Img_Flag").GetComponent<RectTransform>();
        selfFlagEnd = transform.Find("SelfProgress/Img_Flag_End").GetComponent<RectTransform>();
        // For example, a flag at x 100 with its end marker at x 600 gives a step of 50, so process
        // 4 moves the flag to 300. These are world positions, measured once in Awake.
        selfFlagX = (selfFlagEnd.position.x - selfFlag.position.x) / 10;
        initSelfFlagVec = selfFlag.position;
        txt_selfProgress = transform.Find("SelfProgress/Txt_passTip").GetComponent<Text>();
        img_selfProgress = transform.Find("SelfProgress/Img_ProcessBg/Img_Process").GetComponent<Image>();

        enemyFlag = transform.Find("EnemyProgress/Img_Flag").GetComponent<RectTransform>();
        enemyFlagEnd = transform.Find("EnemyProgress/Img_Flag_End").GetComponent<RectTransform>();
        enemyFlagX = (enemyFlagEnd.position.x - enemyFlag.position.x) / 10;
        initenemyFlagVec = enemyFlag.position;
        txt_enemyProgress = transform.Find("EnemyProgress/Txt_passTip").GetComponent<Text>();
        img_enemyProgress = transform.Find("EnemyProgress/Img_ProcessBg/Img_Process").GetComponent<Image>();

        EventCenter.AddListener(EventType.UpdateEnemyProgress, UpdateEnemyProgress);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.UpdateEnemyProgress, UpdateEnemyProgress);
    }

    /// <summary>
    /// 更新自己的进度条
    /// </summary>
    public void UpdateSelfProgress()
    {
        DOTween.To(() => img_selfProgress.fillAmount, x => img_selfProgress.fillAmount = x, OnLineDataMgr.Instance.curSelfProcess / 10f, 0.3f).SetEase(Ease.Linear);
        // The label always shows the count out of 10, whatever questionCount is.
        txt_selfProgress.text = OnLineDataMgr.Instance.curSelfProcess.ToString() + "/10";
        selfFlag.DOMoveX(initSelfFlagVec.x + OnLineDataMgr.Instance.curSelfProcess * selfFlagX, 0.3f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 重置进度条
    /// </summary>
    public void ResetAllProgress()
    {
        // The reset sets positions and fills directly, with no tween, so the flags jump back to
        // where they were in Awake.
        selfFlag.position = initSelfFlagVec;
        img_selfProgress.fillAmount = 0f;
        txt_selfProgress.text = "0/10";

        enemyFlag.position = initenemyFlagVec;
        img_enemyProgress.fillAmount = 0f;
        txt_enemyProgress.text = "0/10";
    }

    /// <summary>
    /// 更新对手端进度条
    /// </summary>
    public void UpdateEnemyProgress()
    {
        // This mirrors UpdateSelfProgress but reads curEnemyProcess, which PassTheGate sets from
        // the server before broadcasting the event.
        DOTween.To(() => img_enemyProgress.fillAmount, x => img_enemyProgress.fillAmount = x, OnLineDataMgr.Instance.curEnemyProcess / 10f, 0.3f).SetEase(Ease.Linear);
        txt_enemyProgress.text = OnLineDataMgr.Instance.curEnemyProcess.ToString() + "/10";
        enemyFlag.DOMoveX(initenemyFlagVec.x + OnLineDataMgr.Instance.curEnemyProcess * enemyFlagX, 0.3f).SetEase(Ease.Linear);
    }
}
