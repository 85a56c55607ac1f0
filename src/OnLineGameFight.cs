/*
 * Runs one online 24-point puzzle, where four number buttons and four operator buttons let the
 * player merge two numbers into one until a single value is left. Each value is kept as an up/down
 * pair, and each merge calls PointGameDataCtrl.CalculateResult. Awake wires the buttons by
 * hierarchy path and subscribes ShowCanvas to OpenOnLineGameCanvas; ShowCanvas clears the progress
 * bars and loads the puzzle at OnLineDataMgr.curSelfProcess. The selection state lives in
 * selectedNumbers, isClick and curType, which OnNumberClick, OnOperationClick and ResetButtonClick
 * change and SetButtonColor and SetOperationColor repaint from. A solved puzzle starts
 * PassTheGate, which advances progress locally against the AI or through the server, then loads
 * the next puzzle.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnLineGameFight : MonoBehaviour
{
    /// <summary>
    /// These arrays are indexed 0 to 3 in the same order as the scene buttons btn_Number1 to
    /// btn_Number4.
    /// </summary>
    Button[] btn_numberClick = new Button[4];
    Image[] img_numberImg = new Image[4];

    Color normalColor = new Color(1, 1, 1, 1f);
    /// <summary>
    /// clickColor marks the selected numbers and the active operator, and normalColor marks
    /// everything else.
    /// </summary>
    Color clickColor = new Color(153 / 255f, 136 / 255f, 0 / 255f, 1);


    NumberItem[] numberItems = new NumberItem[4];

    /// <summary>
    /// isClick records which number buttons are highlighted, and SetButtonColor reads it to paint
    /// them.
    /// </summary>
    bool[] isClick = new bool[4];
    /// <summary>
    /// selectedNumbers holds at most two button indices: the first is the left operand, and the
    /// second receives the result.
    /// </summary>
    List<int> selectedNumbers = new List<int>();//用于存储当前选中数字知己

    /// <summary>
    /// NULL means no operator has been chosen yet, so clicking a second number then moves the
    /// selection instead of calculating.
    /// </summary>
    PointGame24.OperationType curType = PointGame24.OperationType.NULL;

    GameObject gameCanvas;

    Button btn_symbolAdd;
    Image img_symbolAdd;

    Button btn_symbolRed;
    Image img_symbolRed;

    Button btn_symbolMul;
    Image img_symbolMul;

    Button btn_symbolDiv;
    Image img_symbolDiv;

    Button btn_backOperation;
    /// <summary>
    /// Counts the merges done in the current puzzle; after 3 merges only one number is left, and
    /// undo needs a value above 0.
    /// </summary>
    int curOperationCount = 0;

    Button btn_resetGame;


    Button btn_toMenu;
    Button btn_question;

    OnLineEffect effect;
    private void Awake()
    {
        gameCanvas = transform.Find("GamePanel").gameObject;

        #region 获取各个按钮
        // 数字按钮
        for (int i = 0; i < 4; i++)
        {
            btn_numberClick[i] = transform.Find("GamePanel/MainGameButton/btn_Number" + (i + 1)).GetComponent<Button>();
            img_numberImg[i] = btn_numberClick[i].gameObject.GetComponent<Image>();
            numberItems[i] = btn_numberClick[i].gameObject.GetComponent<NumberItem>();
            // The index is copied so each listener captures its own value; the loop variable would
            // be 4 by the time any click fires.
            int index = i;
            btn_numberClick[i].onClick.AddListener(() => { OnNumberClick(index); });
            isClick[i] = false;
        }
        // 运算符按钮
        btn_symbolAdd = transform.Find("GamePanel/MainGameButton/btn_SymbolAdd").GetComponent<Button>();
        img_symbolAdd = btn_symbolAdd.gameObject.GetComponent<Image>();
        btn_symbolAdd.onClick.AddListener(() => { OnOperationClick(PointGame24.OperationType.Add); });

        btn_symbolRed = transform.Find("GamePanel/MainGameButton/btn_SymbolRed").GetComponent<Button>();
        img_symbolRed = btn_symbolRed.gameObject.GetComponent<Image>();
        btn_symbolRed.onClick.AddListener(() => { OnOperationClick(PointGame24.OperationType.Reduce); });

        btn_symbolMul = transform.Find("GamePanel/MainGameButton/btn_SymbolMul").GetComponent<Button>();
        img_symbolMul = btn_symbolMul.gameObject.GetComponent<Image>();
        btn_symbolMul.onClick.AddListener(() => { OnOperationClick(PointGame24.OperationType.Multiplication); });

        btn_symbolDiv = transform.Find("GamePanel/MainGameButton/btn_SymbolDiv").GetComponent<Button>();
        img_symbolDiv = btn_symbolDiv.gameObject.GetComponent<Image>();
        btn_symbolDiv.onClick.AddListener(() => { OnOperationClick(PointGame24.OperationType.division); });

        // 清除运算符的显示
        btn_backOperation = transform.Find("GamePanel/OtherButton/btn_BackClick").GetComponent<Button>();
        btn_backOperation.onClick.AddListener(OnBackOperationClick);

        // 重置游戏
        btn_resetGame = transform.Find("GamePanel/OtherButton/Btn_ResetGame").GetComponent<Button>();
        btn_resetGame.onClick.AddListener(OnResetGameClick);

        // 直接到待机界面
        btn_toMenu = transform.Find("GamePanel/Btn_GoToMenu").GetComponent<Button>();
        btn_toMenu.onClick.AddListener(OnMenuClick);

        // 教程按钮
        btn_question = transform.Find("GamePanel/btn_Question").GetComponent<Button>();
        btn_question.onClick.AddListener(OnQuesionClick);
        #endregion

        // OnDestroy removes this same subscription, so the pair must stay matched.
        EventAddListener();
        effect = GetComponent<OnLineEffect>();

        progress = transform.Find("GamePanel/ProgressPanel").GetComponent<ProgressPanel>();

        returnTipObj = transform.Find("GamePanel/ReturnTip").gameObject;
        btn_returnTipOK = transform.Find("GamePanel/ReturnTip/Btn_Ok").GetComponent<Button>();
        btn_returnTipOK.onClick.AddListener(OnReturnTipOKClick);
        btn_returnTipCancel = transform.Find("GamePanel/ReturnTip/Btn_Cancel").GetComponent<Button>();
        btn_returnTipCancel.onClick.AddListener(OnReturnTipCancel);

        img_Timer = transform.Find("GamePanel/ProgressPanel/Img_TimerBg/Img_Timer").GetComponent<Image>();
        txt_Timer = transform.Find("GamePanel/ProgressPanel/Img_TimerBg/Txt_Timer").GetComponent<Text>();
        txt_debug = transform.Find("GamePanel/DebugText").GetComponent<Text>();
    }

    private void OnDestroy()
    {
        EventRemoveListener();
    }

    void EventAddListener()
    {
        EventCenter.AddListener(EventType.OpenOnLineGameCanvas, ShowCanvas);
    }
    void EventRemoveListener()
    {
        EventCenter.RemoveListener(EventType.OpenOnLineGameCanvas, ShowCanvas);
    }

    void ShowCanvas()
    {
        gameCanvas.SetActive(true);
        returnTipObj.SetActive(false);
        // Both bars return to 0/10 before the puzzle for the current curSelfProcess is loaded.
        progress.ResetAllProgress();
        LoadPointGame();
    }

    void OnNumberClick(int i)
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NumberButtonClick);
        // The record stores both operands' values from before the merge, and these are what
        // OnBackOperationClick reads back from operationRecords to undo.
        PointGame24.OperationRecord record = new PointGame24.OperationRecord();

        if (selectedNumbers.Count == 0)
        {
            selectedNumbers.Add(i);
            isClick[i] = true;
        }
        else if (selectedNumbers.Count == 1)
        {
            // Clicking the number that is already selected deselects it.
            if (selectedNumbers[0] == i)
            {
                isClick[i] = false;
                selectedNumbers.Clear();

            }
            else if (curType == PointGame24.OperationType.NULL)
            {
                // When no operator is chosen, the highlight moves from the old number to the
                // clicked one.
                isClick[selectedNumbers[0]] = false;
                selectedNumbers[0] = i;
                isClick[i] = true;
            }
            else
            {
                // For example, with button 0 at 3/1 selected, Multiplication chosen and button 2
                // at 8/1 clicked, the record holds 3/1 and 8/1, button 2 becomes 24/1, and button
                // 0 is hidden.
                selectedNumbers.Add(i);
                record.buttonIndexFirst = selectedNumbers[0];
                record.buttonIndexSecond = selectedNumbers[1];
                record.upFirst = numberItems[record.buttonIndexFirst].numberUp;
                record.downFirst = numberItems[record.buttonIndexFirst].numberDwon;
                record.upSecond = numberItems[record.buttonIndexSecond].numberUp;
                record.downSecond = numberItems[record.buttonIndexSecond].numberDwon;

                // 特判：除数为0时不能使用除号
                if (curType == PointGame24.OperationType.division && record.upSecond == 0)
                {
                    // Dividing by a value whose up is 0 shows the error effect and drops the
                    // selection, leaving the numbers and curOperationCount unchanged.
                    effect.SetErrorEffect();
                    ResetButtonClick();
                }
                else
                {
                    PointGame24.PointResult result = Singleton<PointGameDataCtrl>.Instance.CalculateResult(record, curType);

                    // The result always goes into the second-clicked button, and the first button
                    // is hidden, so the most recently clicked button is the one that survives.
                    numberItems[selectedNumbers[1]].SetNumber(result.up, result.down);
                    btn_numberClick[selectedNumbers[0]].gameObject.SetActive(false);
                    curOperationCount++;
                    ResetButtonClick();
                    // The win test compares up with 24 and down with 1 exactly. On failure
                    // curOperationCount stays at 3, so the player can still undo.
                    if (curOperationCount >= 3)
                    {
                        if (result.up == 24 && result.down == 1)
                        {
                            effect.SetVectorEffect();
                            StartCoroutine(PassTheGate());
                        }
                        else
                        {
                            effect.SetFailEffect();
                        }
                    }
                }
            }
        }
        SetButtonColor();
        SetOperationColor();
    }



    /// <summary>
    /// 成功计算了24关卡后的执行流程
    /// </summary>
    IEnumerator PassTheGate()
    {
        // AI mode: progress is handled locally. Reset and undo are disabled so the solved board
        // can't change during the 1.5 s wait, and LoadPointGame enables them again.
        if (OnLineDataMgr.Instance.IsUseAI)
        {
            //设置UI开关
            btn_resetGame.enabled = false;
            btn_backOperation.enabled = false;

            //数据处理
            OnLineDataMgr.Instance.curSelfProcess++;
            // 记录当前时间
            OnLineDataMgr.Instance.curSelfTime = OnLineDataMgr.Instance.GameTime;

            //更新自己的进度
            progress.UpdateSelfProgress();

            // Reaching questionCount ends the match as a win. Otherwise the next puzzle loads from
            // the index that was just incremented.
            if (OnLineDataMgr.Instance.curSelfProcess >= OnLineDataMgr.Instance.questionCount)
            {
                EventCenter.Broadcast<bool>(EventType.OnLineGameOver, true);
            }
            else
            {
                yield return new WaitForSeconds(1.5f);
                LoadPointGame();
            }
        }
        else
        {
            //设置UI开关
            btn_resetGame.enabled = false;
            // Online mode disables the same buttons and updates the same counters as AI mode, but
            // it reports the result to the server.
            btn_backOperation.enabled = false;

            //数据处理
            OnLineDataMgr.Instance.curSelfProcess++;
            // 记录当前时间
            OnLineDataMgr.Instance.curSelfTime = OnLineDataMgr.Instance.GameTime;

            //将游戏关卡数据发送至服务器
            OnLineDataMgr.Instance.SendGateInfoToServer(() =>
            {
                //更新自己的进度
                progress.UpdateSelfProgress();
                //接收到消息，更新服务器的显示进度
                OnLineDataMgr.Instance.GetGateInfoFromServer((int process, int status) =>
                {
                    // This runs only after the send callback, so the opponent's progress is read
                    // after this player's gate is sent. Status 1 is a win, 2 or 3 is a loss, and
                    // any other value keeps the match going.
                    OnLineDataMgr.Instance.curEnemyProcess = process;
                    EventCenter.Broadcast(EventType.UpdateEnemyProgress);


                    if(status==1)
                    {
                        //游戏结束了，胜利了
                        EventCenter.Broadcast<bool>(EventType.OnLineGameOver,true);
                    }
                    if (status == 2 || status == 3)
                    {
                        //游戏结束了，失败了
                        EventCenter.Broadcast<bool>(EventType.OnLineGameOver, false);
                    }
                });
            });

            // The next puzzle loads 1.5 s after the send starts, without waiting for either server
            // callback.
            if (OnLineDataMgr.Instance.curSelfProcess < OnLineDataMgr.Instance.questionCount)
            {
                yield return new WaitForSeconds(1.5f);
                LoadPointGame();
            }
        }
    }

    void ResetButtonClick()
    {
        selectedNumbers.Clear();
        // This clears the selection and operator but not the colours, so each caller repaints
        // afterwards.
        curType = PointGame24.OperationType.NULL;
        for (int i = 0; i < 4; i++)
        {
            isClick[i] = false;
        }
    }

    /// <summary>
    /// 全部数字按钮颜色设置
    /// </summary>
    void SetButtonColor()
    {
        for (int i = 0; i < 4; i++)
        {
            if (isClick[i])
            {
                img_numberImg[i].color = clickColor;
            }
            else
            {
                img_numberImg[i].color = normalColor;
            }
        }


    }

    /// <summary>
    /// Pressing the active operator again clears it, and pressing a different one replaces it.
    /// </summary>
    void OnOperationClick(PointGame24.OperationType type)
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NumberButtonClick);
        if (curType == type)
        {
            curType = PointGame24.OperationType.NULL;
        }
        else
        {
            curType = type;
        }
        SetOperationColor();
    }

    /// <summary>
    /// 运算符按钮颜色设置
    /// </summary>
    void SetOperationColor()
    {
        // All four operators are reset first, then at most one is highlighted; NULL highlights
        // none.
        img_symbolAdd.color = normalColor;
        img_symbolRed.color = normalColor;
        img_symbolMul.color = normalColor;
        img_symbolDiv.color = normalColor;
        switch (curType)
        {
            case PointGame24.OperationType.Add:
                img_symbolAdd.color = clickColor;
                break;
            case PointGame24.OperationType.Reduce:
                img_symbolRed.color = clickColor;
                break;
            case PointGame24.OperationType.Multiplication:
                img_symbolMul.color = clickColor;
                break;
            case PointGame24.OperationType.division:
                img_symbolDiv.color = clickColor;
                break;
        }
    }


    void OnBackOperationClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Undo pops the latest record, shows its hidden first button again and restores both
        // operands, so repeated undos unwind the merges in reverse order.
        if (curOperationCount > 0)
        {
            PointGame24.OperationRecord record = Singleton<PointGameDataCtrl>.Instance.operationRecords.Pop();
            ResetButtonClick();
            SetButtonColor();
            SetOperationColor();

            btn_numberClick[record.buttonIndexFirst].gameObject.SetActive(true);
            numberItems[record.buttonIndexFirst].SetNumber(record.upFirst, record.downFirst);
            numberItems[record.buttonIndexSecond].SetNumber(record.upSecond, record.downSecond);

            curOperationCount--;

            effect.ResetTipEffect();
        }
    }

    void OnResetGameClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        LoadPointGame();
    }

    /// <summary>
    /// 加载24点关卡
    /// </summary>
    void LoadPointGame()
    {
        btn_resetGame.enabled = true;
        btn_backOperation.enabled = true;
        for (int i = 0; i < 4; i++)
        {
            // Every puzzle starts as four whole numbers (down 1) taken from
            // pointDataItems[curSelfProcess], so that index must be within the list.
            numberItems[i].SetNumber(OnLineDataMgr.Instance.pointDataItems[OnLineDataMgr.Instance.curSelfProcess].numbers[i], 1);
            btn_numberClick[i].gameObject.SetActive(true);
        }

        // The puzzle's tip string is written into the DebugText label.
        txt_debug.text = OnLineDataMgr.Instance.pointDataItems[OnLineDataMgr.Instance.curSelfProcess].tip;

        ResetButtonClick();
        SetButtonColor();
        SetOperationColor();

        // The merge count restarts at 0 for each puzzle, which also blocks undo until a new merge
        // is made.
        curOperationCount = 0;

        effect.SetGameStartEffect();
        effect.ResetTipEffect();
    }

    void OnMenuClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        returnTipObj.SetActive(true);
    }

    void OnQuesionClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        EventCenter.Broadcast(EventType.OpenTipCanvas);
    }

    void OnReturnTipCancel()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        returnTipObj.SetActive(false);
    }

    void OnReturnTipOKClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Confirming the return dialog ends the match as a loss.
        returnTipObj.SetActive(false);
        // 结束但是失败了
        EventCenter.Broadcast<bool>(EventType.OnLineGameOver, false);
    }

    #region 倒计时
    ProgressPanel progress;

    GameObject returnTipObj;
    Button btn_returnTipOK;
    Button btn_returnTipCancel;

    Image img_Timer;
    Text txt_Timer;

    Text txt_debug;
    private void Update()
    {
        // The fill is remaining time over total time; for example, 45 of 60 gives 0.75. The int
        // cast truncates, so 12.9 shows as "12".
        img_Timer.fillAmount = OnLineDataMgr.Instance.GameTime / OnLineDataMgr.Instance.GameAllTime;
        if (OnLineDataMgr.Instance.GameTime >= 0)
        {
            txt_Timer.text = ((int)OnLineDataMgr.Instance.GameTime).ToString();
        }
        else
        {
            // Once GameTime drops below zero, this text replaces the countdown number.
            txt_Timer.text = "即将结算";
        }
    }
    #endregion
}
