/*
 * Runs the first-time tutorial as numbered steps that carry on across scene loads. A GoToNextGuid
 * broadcast, or a click in Update while canClick is set, increments step. It moves the image fImg
 * to fPos[step - 1] and runs that step's case. Each case finds the scene's NewPlayerGuidItem
 * buttons and raises them above MainPanel with an overriding Canvas at sorting order 100, then
 * sets the tip text. CloseShow lowers the targets of the previous step, so lastObj must still hold
 * them when the next step begins. Step 17 writes IsNewPlayer=1 to PlayerPrefs and destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PointGame24;
using Newtonsoft.Json;

/// <summary>
/// 新手引导
/// </summary>
public class NewPlayerGuid : UnitySingleton<NewPlayerGuid>
{
    /// <summary>
    /// Step n reads fPos[n-1] before its case runs. All seventeen steps read an entry, so the array
    /// needs at least seventeen elements.
    /// </summary>
    public Transform[] fPos;

    private GameObject mainPanel;
    public Text txt_guidTip;
    /// <summary>
    /// Read from PlayerPrefs. The default 0, used when the key is missing, means the tutorial runs.
    /// </summary>
    private int isNewPlayer = 0;
    /// <summary>
    /// Starts at 0, so the first broadcast runs case 1.
    /// </summary>
    private int step = 0;
    private NewPlayerGuidItem guidItem;
    private GameObject btn_LocalPlay;
    private GameObject btn_ZJSelected;//第一章简单难度
    private GameObject btn_gateSelected;

    /// <summary>
    /// Holds the targets raised by the latest SetShow. CloseShow at the next step lowers exactly
    /// these.
    /// </summary>
    private GameObject[] lastObj;
    private GameObject btn_OnlinePlay;

    /// <summary>
    /// While true, any left click in Update advances the guide. Steps 4 to 9 run in this mode.
    /// </summary>
    private bool canClick = false;

    public Image fImg;

    Coroutine Cor;

    /// <summary>
    /// Needs at least three entries, because SetSX hides sxObj[0] to sxObj[2] and then shows at
    /// most one of them.
    /// </summary>
    public GameObject[] sxObj;

    private void Awake()
    {
        base.Awake();
        isNewPlayer = PlayerPrefs.GetInt("IsNewPlayer", 0);
        if (isNewPlayer != 0)
        {
            // A returning player gets no tutorial. The object is destroyed before it listens or
            // looks up mainPanel, so no step ever runs.
            Destroy(gameObject);
            return;
        }
        EventCenter.AddListener(EventType.GoToNextGuid, GoToNextGuid);
        // MainPanel stays hidden until the first SetCanvas turns it on.
        mainPanel = transform.Find("MainPanel").gameObject;
        mainPanel.SetActive(false);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.GoToNextGuid, GoToNextGuid);
    }

    void InitMainSceneItem()
    {
        // This runs again at step 15, after the player returns to the main scene, so the camera
        // and button references point at the objects now loaded.
        GetComponent<Canvas>().worldCamera = Camera.main;

        // The order of the GuidItem guidItems array in each scene decides which button each step
        // highlights.
        guidItem = GameObject.Find("GuidItem").GetComponent<NewPlayerGuidItem>();
        btn_LocalPlay = guidItem.guidItems[0];
        btn_OnlinePlay = guidItem.guidItems[1];
    }

    void InitLocalGameItem()
    {
        guidItem = GameObject.Find("GuidItem").GetComponent<NewPlayerGuidItem>();
        btn_ZJSelected = guidItem.guidItems[0];
        // Picks the first child of the first child under the gate list's Content, which the step 3
        // tip treats as the first level.
        btn_gateSelected = GameObject.Find("UICanvas/MainPanel/SV_GateSelected/Viewport/Content").transform.GetChild(0).GetChild(0).gameObject;
    }

    void InitOnlineGameItem()
    {
        guidItem = GameObject.Find("GuidItem").GetComponent<NewPlayerGuidItem>();
    }

    private void GoToNextGuid()
    {
        // The increment comes before the lookup, so step 1 uses fPos[0].
        step++;
        fImg.transform.position = fPos[step - 1].position;
        switch (step)
        {
            case 1:
                InitMainSceneItem();
                //首次加载，点击那本书开始训练
                SetCanvas(null, btn_LocalPlay, "欢迎来到24点大笔斗，首先，我们来熟悉一下基本的操作，请进入训练吧！");
                break;
            case 2:
                //加载到训练界面
                InitLocalGameItem();
                //点击那个难度
                SetCanvas(null, btn_ZJSelected, "游戏难度随着章节不断提升，请选择第一章节！");
                break;
            case 3:
                //加载到章节界面
                //第一章提示点击关卡
                SetCanvas(btn_ZJSelected, btn_gateSelected, "在一个章节中，通关前面一关，才能解锁下一关，让我们进入第一个关卡吧！");
                break;
            // From here the highlighted buttons are shown without a raycaster, so they cannot be
            // clicked. Any click advances the guide instead.
            case 4:
                SetCanvas(btn_gateSelected, null, "");
                lastObj = new GameObject[] { guidItem.guidItems[1], guidItem.guidItems[2], guidItem.guidItems[3],
                guidItem.guidItems[4]};
                SetShow("欢迎来到游戏界面，这里四个按钮为数字按钮，用于选择想要计算的数字。", false);
                canClick = true;
                break;
            case 5:
                CloseShow();
                lastObj = new GameObject[] { guidItem.guidItems[5], guidItem.guidItems[6], guidItem.guidItems[7],
                guidItem.guidItems[8]};
                SetShow("这四个按钮为操作按钮，用于将数字进行运算，接下来，我们来对游戏进行实操。", false);
                break;
            case 6:
                CloseShow();
                lastObj = new GameObject[] { guidItem.guidItems[9] };
                SetShow("这个按钮为返回操作按钮，当选择了错误的数字进行运算，可以点击该按钮，退回一步操作。", false);
                break;
            case 7:
                CloseShow();
                lastObj = new GameObject[] { guidItem.guidItems[10] };
                SetShow("这个按钮为重置按钮，点击之后，会将关卡重置。", false);
                break;
            case 8:
                CloseShow();
                lastObj = new GameObject[] { guidItem.guidItems[11] };
                SetShow("这个按钮为提示按钮，遇到了困难的题目，没有头绪时，可以使用提示按钮。", false);
                break;
            case 9:
                CloseShow();
                lastObj = new GameObject[] { };
                SetShow("接下来，让我们开始进行游戏教程吧！", false);
                break;
            case 10:
                // Cor is the SetCanClick coroutine started by the click that reached this step.
                // Stopping it and clearing canClick means only a GoToNextGuid broadcast can
                // advance the guide from here on.
                if (Cor != null)
                {
                    StopCoroutine(Cor);
                }
                canClick = false;
                CloseShow();
                SetSX(1);
                lastObj = new GameObject[] { guidItem.guidItems[1], guidItem.guidItems[2],
                guidItem.guidItems[7]};
                SetShow("依次选择：数字1-操作乘-数字7，即可得到数字7.", true);
                break;
            case 11:
                CloseShow();
                SetSX(2);
                lastObj = new GameObject[] { guidItem.guidItems[1], guidItem.guidItems[2],
                guidItem.guidItems[3], guidItem.guidItems[7]};
                SetShow("依次选择：数字7-操作乘-数字2，即可得到数字14.", true);
                break;
            case 12:
                CloseShow();
                SetSX(3);
                lastObj = new GameObject[] { guidItem.guidItems[1], guidItem.guidItems[2],
                guidItem.guidItems[3], guidItem.guidItems[4], guidItem.guidItems[5]};
                SetShow("依次选择：数字14-操作加-数字10，即可得到数字24.", true);
                break;
            case 13:
                CloseShow();
                SetSX(0);
                lastObj = new GameObject[] { guidItem.guidItems[12] };
                SetShow("这样，我们就顺利过关啦，接下来，我们尝试一下联机对战吧！", true);
                break;
            case 14:
                CloseShow();
                // Lowers the gate button's canvas and makes sure MainPanel is active. The empty
                // tip is not applied, because curObj is null.
                SetCanvas(btn_gateSelected, null, "");
                lastObj = new GameObject[] { guidItem.guidItems[13] };
                SetShow("返回到主页面。", true);
                break;
            case 15:
                InitMainSceneItem();
                lastObj = new GameObject[] { btn_OnlinePlay };
                SetShow("进入联机对战。", true);
                break;
            case 16:
                InitOnlineGameItem();
                lastObj = new GameObject[] { guidItem.guidItems[0] };
                SetShow("联机对战总共划分为5个难度，可以根据自己的想法来挑战呦，请选择简单模式开始匹配。", true);
                break;
            case 17:
                CloseShow();
                // Hides the overlay and records the tutorial as finished before the object
                // destroys itself.
                mainPanel.SetActive(false);
                PlayerPrefs.SetInt("IsNewPlayer", 1);
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// lastObj must already have a Canvas, which is true when an earlier call raised it. curObj
    /// gets a Canvas and a GraphicRaycaster, so it draws above the overlay and can still be
    /// clicked. The tip changes only when curObj is not null.
    /// </summary>
    private void SetCanvas(GameObject lastObj, GameObject curObj, string tip)
    {
        mainPanel.SetActive(true);
        if (lastObj != null)
        {
            lastObj.GetComponent<Canvas>().overrideSorting = false;
        }
        if (curObj != null)
        {
            Canvas canvas = curObj.GetComponent<Canvas>();
            if (!canvas)
            {
                canvas = curObj.AddComponent<Canvas>();
                curObj.AddComponent<GraphicRaycaster>();
            }

            if (!curObj.GetComponent<GraphicRaycaster>())
            {
                curObj.AddComponent<GraphicRaycaster>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = 100;
            txt_guidTip.text = tip;
        }
    }

    /// <summary>
    /// When isCanClick is false, the raycaster is removed, so raised buttons draw above the overlay
    /// but ignore clicks. When it is true, a raycaster is added so the buttons take clicks. Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    private void SetShow(string tip, bool isCanClick = false)
    {
        for (int i = 0; i < lastObj.Length; i++)
        {
            Canvas canvas = lastObj[i].GetComponent<Canvas>();
            if (!canvas)
            {
                canvas = lastObj[i].AddComponent<Canvas>();
            }

            if (lastObj[i].GetComponent<GraphicRaycaster>() && !isCanClick)
            {
                Destroy(lastObj[i].GetComponent<GraphicRaycaster>());
            }
            else if (!lastObj[i].GetComponent<GraphicRaycaster>() && isCanClick)
            {
                lastObj[i].AddComponent<GraphicRaycaster>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = 100;

        }
        txt_guidTip.text = tip;
    }

    /// <summary>
    /// Only overrideSorting is reset. The Canvas and GraphicRaycaster components that were added
    /// stay on the buttons.
    /// </summary>
    private void CloseShow()
    {
        for (int i = 0; i < lastObj.Length; i++)
        {
            Canvas canvas;
            if (lastObj[i].GetComponent<Canvas>())
            {
                canvas = lastObj[i].GetComponent<Canvas>();
                canvas.overrideSorting = false;
            }
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// canClick is cleared before GoToNextGuid runs and set again 0.02 seconds later by
    /// SetCanClick, so one click advances exactly one step.
    /// </summary>
    void Update()
    {
        if (canClick)
        {
            if (Input.GetMouseButtonDown(0))
            {
                canClick = false;
                Cor = StartCoroutine(SetCanClick());
                GoToNextGuid();
            }
        }
    }

    IEnumerator SetCanClick()
    {
        yield return new WaitForSeconds(0.02f);
        canClick = true;
    }

    /// <summary>
    /// Index 0 hides all three objects. Indexes 1 to 3 show sxObj[index - 1]; for example, SetSX(2)
    /// shows sxObj[1].
    /// </summary>
    private void SetSX(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            sxObj[i].SetActive(false);
        }
        if (index - 1 >= 0)
        {
            sxObj[index - 1].SetActive(true);
        }
    }
}
