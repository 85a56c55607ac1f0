/*
 * Drives one round of the 24-point puzzle screen. Awake finds the buttons and texts under
 * GamePanel. The screen opens when an OpenPointGameCanvas event carries a gate index, and it loads
 * that gate's four numbers from PointGameDataMgr as fractions over 1. A move is number, operator,
 * number: the result replaces the second number, the first number's button is hidden, and after
 * three moves the last result must be exactly 24/1. The selection list, chosen operator and move
 * count are shared by the tap handlers, the back button and LoadPointGame, which resets them.
 * Hints are spent through the server or earned through a rewarded ad, whose close callback is
 * added in Start and removed in OnDestroy.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV;

public class GameCanvas : MonoBehaviour
{
    private GameObject gameCanvas;

    private Button btn_symbolAdd;
    private Image img_symbolAdd;
    private Button btn_symbolRed;
    private Image img_symbolRed;
    private Button btn_symbolMul;
    private Image img_symbolMul;
    private Button btn_symbolDiv;
    private Image img_symbolDiv;
    private Button btn_backOperation;
    /// <summary>
    /// Number of moves made this round. LoadPointGame sets it to 0, each move adds one and each
    /// undo takes one away. The win check runs once it reaches 3, when four numbers have been
    /// reduced to one visible result.
    /// </summary>
    private int curOperationCount;

    private Button btn_resetGame;
    private Button btn_toMenu;

    private Button btn_question;
    private Button btn_getTip;
    private Text txt_tipCount;
    private Text txt_answer;

    private Text txt_gateIndex;
    private Button btn_nextGate;

    private UIEffect effect;

    //每次移动间隔的时间
    private WaitForSeconds animSeconds = new WaitForSeconds(0.3F);
    /// <summary>
    /// Delay between steps of the hint counter in UpdateTipCountWithTime. animSeconds is the pause
    /// before the count starts and before the badge is hidden.
    /// </summary>
    private WaitForSeconds coutAddTime = new WaitForSeconds(0.3F);


    /// <summary>
    /// These parallel arrays are indexed by number slot 0..3: the same index picks the button, its
    /// image, its NumberItem and its selection flag in isClick.
    /// </summary>
    private Button[] btn_numberClick = new Button[4];
    private Image[] img_numberImg = new Image[4];

    private Color normalColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Marks the selected number and the chosen operator; everything else is painted normalColor.
    /// </summary>
    private Color clickColor = new Color(0.6f, 0.533f, 0, 1);

    private NumberItem[] numberItems = new NumberItem[4];

    private bool[] isClick = new bool[4];

    private bool isGetTip = false;

    private GameObject addTipCountBg;

    /// <summary>
    /// Slot indexes of tapped numbers in tap order. Between taps it holds zero or one entry,
    /// because a second entry is only added during a move and the list is cleared right after.
    /// </summary>
    private List<int> selectedNumbers = new List<int>();

    /// <summary>
    /// Operator for the next move. NULL means none is chosen, so tapping a second number moves the
    /// selection instead of making a move.
    /// </summary>
    private PointGame24.OperationType curType = PointGame24.OperationType.NULL;

    private Text txt_passAllGateTip;
    private Button btn_nextZJ;
    private Button btn_notEnterNextZJ;
    private GameObject passAllGateTipObj;

    private void Awake()
    {
        gameCanvas = this.transform.Find("GamePanel").gameObject;


        for (int i = 0; i < 4; i++)
        {
            btn_numberClick[i] = transform.Find("GamePanel/MainGameButton/btn_Number" + (i + 1)).GetComponent<Button>();
            img_numberImg[i] = btn_numberClick[i].gameObject.GetComponent<Image>();
            numberItems[i] = btn_numberClick[i].gameObject.GetComponent<NumberItem>();
            // Copies the loop variable so each listener keeps its own slot. A for-loop variable is
            // shared by all lambdas, so without the copy every button would report 4.
            int index = i;
            btn_numberClick[i].onClick.AddListener(() =>
            {
                OnNumberClick(index);
            });
            isClick[i] = false;
        }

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

        btn_backOperation = transform.Find("GamePanel/OtherButton/btn_BackClick").GetComponent<Button>();
        btn_backOperation.onClick.AddListener(OnBackOperationClick);

        btn_resetGame = transform.Find("GamePanel/OtherButton/Btn_ResetGame").GetComponent<Button>();
        btn_resetGame.onClick.AddListener(OnResetGameClick);

        btn_toMenu = transform.Find("GamePanel/OtherButton/Btn_GoToMenu").GetComponent<Button>();
        btn_toMenu.onClick.AddListener(OnMenuClick);

        btn_question = transform.Find("GamePanel/btn_Question").GetComponent<Button>();
        btn_question.onClick.AddListener(OnQuesionClick);

        btn_getTip = transform.Find("GamePanel/OtherButton/Btn_GetTip").GetComponent<Button>();
        btn_getTip.onClick.AddListener(OnGetTipClick);
        txt_tipCount = transform.Find("GamePanel/OtherButton/Btn_GetTip/Txt_Count").GetComponent<Text>();

        txt_answer = transform.Find("GamePanel/Img_Bg/Txt_Answer").GetComponent<Text>();

        txt_gateIndex = transform.Find("GamePanel/Img_Bg/Txt_CurCustomPass").GetComponent<Text>();
        btn_nextGate = transform.Find("GamePanel/OtherButton/Btn_NextGate").GetComponent<Button>();
        btn_nextGate.onClick.AddListener(OnNextGateClcik);

        // Listening starts in Awake and stops in OnDestroy. The component sits on the parent of
        // GamePanel, so it still receives OpenPointGameCanvas while the panel is hidden.
        EventAddListener();

        addTipCountBg = transform.Find("GamePanel/OtherButton/Img_tipAddBg").gameObject;

        effect = GetComponent<UIEffect>();

        txt_passAllGateTip = transform.Find("GamePanel/ResultEffect/PassAllGateTip/Text").GetComponent<Text>();
        btn_nextZJ = transform.Find("GamePanel/ResultEffect/PassAllGateTip/Btn_Ok").GetComponent<Button>();
        btn_nextZJ.onClick.AddListener(OnNextZJClick);
        btn_notEnterNextZJ = transform.Find("GamePanel/ResultEffect/PassAllGateTip/Btn_Cancel").GetComponent<Button>();
        btn_notEnterNextZJ.onClick.AddListener(OnCancelEnterNextZJ);
        passAllGateTipObj= transform.Find("GamePanel/ResultEffect/PassAllGateTip").gameObject;
    }

    private void OnDestroy()
    {
        EventRemoveListener();
        // Removes the ad close callback added in Start, so YFAdvMgr no longer calls back into this
        // destroyed canvas.
        UnitySingleton<YFAdvMgr>.Instance.RemoveRewardCloseCallBack(WatchAdvOver);
    }

    /// <summary>
    /// 事件绑定
    /// </summary>
    private void EventAddListener()
    {
        EventCenter.AddListener<int>(EventType.OpenPointGameCanvas, ShowCanvas);
        EventCenter.AddListener(EventType.UpdateTipFromAdv, UpdateTipCount);
    }

    private void EventRemoveListener()
    {
        EventCenter.RemoveListener<int>(EventType.OpenPointGameCanvas, ShowCanvas);
        EventCenter.RemoveListener(EventType.UpdateTipFromAdv, UpdateTipCount);
    }

    private void Start()
    {
        txt_tipCount.text = UnitySingleton<PointGameDataMgr>.Instance.TipCount.ToString();

        UnitySingleton<YFAdvMgr>.Instance.AddRewardCloseCallBack(WatchAdvOver);
    }

    /// <summary>
    /// 加载游戏
    /// </summary>
    private void ShowCanvas(int gateIndex)
    {
        gameCanvas.SetActive(true);
        // The count read in Start may predate the sign-in's user data, so it is shown again here.
        txt_tipCount.text = UnitySingleton<PointGameDataMgr>.Instance.TipCount.ToString();
        // Stored before LoadPointGame, which reads curGateIndex together with curZJIndex to pick
        // the gate's numbers.
        UnitySingleton<PointGameDataMgr>.Instance.curGateIndex = gateIndex;
        LoadPointGame();
    }

    #region 运算逻辑

    /// <summary>
    /// 单个数字点击事件
    /// </summary>
    private void OnNumberClick(int i)
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NumberButtonClick);
        PointGame24.OperationRecord operationRecord = new PointGame24.OperationRecord();
        // With nothing selected, the tapped slot becomes selected. With one slot selected: tapping
        // the same slot unselects it, tapping a different slot with no operator moves the
        // selection there, and tapping a different slot with an operator makes a move with the
        // two.
        if (selectedNumbers.Count == 0)
        {
            selectedNumbers.Add(i);
            isClick[i] = true;
        }
        else if (selectedNumbers.Count == 1)
        {
            if (selectedNumbers[0] == i)
            {
                isClick[i] = false;
                selectedNumbers.Clear();
            }
            else if (curType == PointGame24.OperationType.NULL)
            {
                isClick[selectedNumbers[0]] = false;
                selectedNumbers[0] = i;
                isClick[i] = true;
            }
            else
            {
                selectedNumbers.Add(i);

                // The record keeps both slots and their values from before the move.
                // OnBackOperationClick uses these to put both numbers back.
                operationRecord.buttonIndexFirst = selectedNumbers[0];
                operationRecord.buttonIndexSecond = selectedNumbers[1];

                operationRecord.upFirst = numberItems[operationRecord.buttonIndexFirst].numberUp;
                operationRecord.downFirst = numberItems[operationRecord.buttonIndexFirst].numberDwon;
                operationRecord.upSecond = numberItems[operationRecord.buttonIndexSecond].numberUp;
                operationRecord.downSecond = numberItems[operationRecord.buttonIndexSecond].numberDwon;

                // Division by a second number whose numerator is 0 is refused. The error effect
                // plays and the selection and operator are cleared, and the move count does not
                // change.
                if (curType == PointGame24.OperationType.division && operationRecord.upSecond == 0)
                {
                    effect.SetErrorEffect();
                    ResetButtonClick();
                }
                else
                {
                    PointGame24.PointResult result = Singleton<PointGameDataCtrl>.Instance.CalculateResult(operationRecord, curType);

                    // The result goes into the second slot tapped. For example, tapping 3, then ×,
                    // then 8 puts the product into 8's slot and hides 3's button.
                    numberItems[selectedNumbers[1]].SetNumber(result.up, result.down);

                    btn_numberClick[selectedNumbers[0]].gameObject.SetActive(false);
                    ++curOperationCount;
                    ResetButtonClick();
                    // GoToNextGuid is broadcast after each successful move, for whichever guide
                    // listens.
                    EventCenter.Broadcast(EventType.GoToNextGuid);

                    if (curOperationCount >= 3)
                    {
                        // Only the last result is checked, and its numerator and denominator must
                        // be exactly 24 and 1. An unreduced pair such as 48 over 2 would not match
                        // this test.
                        if (result.up == 24 && result.down == 1)
                        {
                            effect.SetVectorEffect();
                            PassTheGate();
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

    private void PassTheGate()
    {
        // Shows the next-gate button at once, and PointGameDataMgr records the pass.
        btn_nextGate.gameObject.SetActive(true);
        UnitySingleton<PointGameDataMgr>.Instance.PassGate();
    }

    /// <summary>
    /// 按钮恢复未点击状态
    /// </summary>
    private void ResetButtonClick()
    {
        // Only clears state. Callers repaint afterwards with SetButtonColor and SetOperationColor.
        selectedNumbers.Clear();
        curType = PointGame24.OperationType.NULL;
        for (int i = 0; i < 4; i++)
        {
            isClick[i] = false;
        }
    }

    //设置按钮颜色
    private void SetButtonColor()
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
    /// 操作按钮点击事件
    /// </summary>
    private void OnOperationClick(PointGame24.OperationType type)
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NumberButtonClick);
        // Tapping the chosen operator again clears it, and any other operator replaces it. A
        // number that is already selected stays selected either way.
        if (curType == type)
        {
            curType = PointGame24.OperationType.NULL;
        }
        else { curType = type; }
        SetOperationColor();
    }

    /// <summary>
    /// 设置操作符颜色
    /// </summary>
    private void SetOperationColor()
    {
        // All four symbols go back to normal first, so at most one shows clickColor, or none when
        // curType is NULL.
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
            default: break;
        }
    }

    /// <summary>
    /// 回退当前操作
    /// </summary>
    private void OnBackOperationClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Undo only runs after at least one move this round, which keeps the pop in step with the
        // move count.
        if (curOperationCount > 0)
        {
            // Takes the latest record from PointGameDataCtrl. It shows the first slot's button
            // again and writes back both slots' values from before that move; undoing 3 × 8 puts 3
            // and 8 back in their slots.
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

    /// <summary>
    /// 重置游戏点击事件
    /// </summary>
    private void OnResetGameClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Reloads the same gate, restoring its four starting numbers and clearing the selection,
        // operator and move count.
        LoadPointGame();
    }

    #region 底部按钮

    private void LoadPointGame()
    {
        txt_gateIndex.text = UnitySingleton<PointGameDataMgr>.Instance.curGateIndex.ToString();
        txt_answer.gameObject.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            // Gate data is indexed from 0 while chapter and gate indexes start at 1, so chapter 1,
            // gate 5 reads pointDataitems[0, 4]. Each number is set with denominator 1.
            numberItems[i].SetNumber(UnitySingleton<PointGameDataMgr>.Instance.gateData.
                pointDataitems[UnitySingleton<PointGameDataMgr>.Instance.curZJIndex - 1, UnitySingleton<PointGameDataMgr>.Instance.curGateIndex - 1].numbers[i], 1);
            btn_numberClick[i].gameObject.SetActive(true);
        }

        ResetButtonClick();
        SetButtonColor();
        SetOperationColor();

        curOperationCount = 0;

        effect.SetGameStartEffect();
        effect.ResetTipEffect();

        // A gate passed earlier shows its next-gate button straight away.
        btn_nextGate.gameObject.SetActive(UnitySingleton<PointGameDataMgr>.Instance.GetCurrentGateIsPass());
        // A new round allows one more hint reveal.
        isGetTip = false;
    }

    private void OnMenuClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        gameCanvas.SetActive(false);
        EventCenter.Broadcast(EventType.OpenPointUICanvas);
    }

    private void OnQuesionClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        EventCenter.Broadcast(EventType.OpenTipCanvas);
    }

    private void OnGetTipClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Only one hint is shown per round. Further taps after the answer is visible spend
        // nothing.
        if (isGetTip)
        {
            return;
        }

        if (UnitySingleton<PointGameDataMgr>.Instance.TipCount > 0)
        {
            // The count text, the flag and the answer change only inside the server callback, so
            // nothing is shown until that callback runs.
            UnitySingleton<PointGameDataMgr>.Instance.UseTipFromServer(() =>
            {
                txt_tipCount.text = UnitySingleton<PointGameDataMgr>.Instance.TipCount.ToString();
                isGetTip = true;
                txt_answer.gameObject.SetActive(true);
                // GetTip supplies the expression, and "=24" is appended for display.
                txt_answer.text = UnitySingleton<PointGameDataMgr>.Instance.GetTip() + "=24";
                effect.AnswerShowEffect();
            });
        }
        else
        {
            // With no hints left, the tap shows a rewarded video; WatchAdvOver asks the server for
            // the hints once it has played to the end.
            UnitySingleton<YFAdvMgr>.Instance.ShowExpressRewardAd();
        }
    }

    private void WatchAdvOver()
    {
        // Runs each time a rewarded ad closes. When the server call completes, the
        // UpdateTipFromAdv broadcast reaches UpdateTipCount, which animates the new count.
        UnitySingleton<PointGameDataMgr>.Instance.WatchAdvFromServer(() =>
        {
            EventCenter.Broadcast(EventType.UpdateTipFromAdv);
        });
    }
    private void OnNextGateClcik()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        // Gates advance one at a time until the index reaches 240. At 240 the chapter-end prompt
        // appears instead, and it only offers the next chapter while curZJIndex is below 6.
        if (UnitySingleton<PointGameDataMgr>.Instance.curGateIndex < 240)
        {
            UnitySingleton<PointGameDataMgr>.Instance.curGateIndex++;
            LoadPointGame();
        }
        else
        {
            if (UnitySingleton<PointGameDataMgr>.Instance.curZJIndex < 6)
            {
                ShowNextZJTip("恭喜你完成了本章节!是否进入下一章?");
            }
            else
            {
                ShowNextZJTip("恭喜你完成了本章节!");
            }
        }
    }

    private void ShowNextZJTip(string tip)
    {
        passAllGateTipObj.SetActive(true);
        txt_passAllGateTip.text = tip;
    }

    private void OnCancelEnterNextZJ()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        passAllGateTipObj.SetActive(false);
    }

    private void OnNextZJClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        passAllGateTipObj.SetActive(false);
        // The confirm button only moves on when curZJIndex is below 6. On the last chapter it just
        // closes the prompt.
        if (UnitySingleton<PointGameDataMgr>.Instance.curZJIndex < 6)
        {
            //进入下一章
            UnitySingleton<PointGameDataMgr>.Instance.curGateIndex = 1;
            UnitySingleton<PointGameDataMgr>.Instance.curZJIndex++;
            LoadPointGame();
        }
    }
    #endregion

    private void UpdateTipCount()
    {
        // Shows the badge, then the coroutine counts up and hides it again.
        addTipCountBg.SetActive(true);
        StartCoroutine(UpdateTipCountWithTime());
    }

    private IEnumerator UpdateTipCountWithTime()
    {
        yield return animSeconds;

        // Counts the text from 0 up to the current TipCount, inclusive. With 3 hints it waits 0.3
        // s, then shows 0, 1, 2 and 3 at 0.3 s intervals.
        for (int i = 0; i <= UnitySingleton<PointGameDataMgr>.Instance.TipCount; i++)
        {
            yield return coutAddTime;
            txt_tipCount.text = i.ToString();
        }
        // Sets SetWhite on the badge's Animator, then hides the badge after another animSeconds.
        addTipCountBg.GetComponent<Animator>().SetBool("SetWhite", true);
        yield return animSeconds;
        addTipCountBg.SetActive(false);
    }
    #endregion
}
