/*
 * Drives a ten-row leaderboard panel. Awake caches the child UI by path, subscribes to the
 * SetPHBCanvas and OpenPHBCanvas events on EventCenter, and builds the rows from the prefab,
 * initialising each row before anything updates it. A SetPHBCanvas event is routed through
 * SetPHBData, which fills the rows from PointGameDataMgr and pads the rest with placeholders.
 * OpenPHBCanvas only shows the panel, and the close button hides it again. OnDestroy removes both
 * subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PHBCanvas : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake. Row i always displays ranking entry i, so the list order matters.
    /// </summary>
    List<PHBItem> PHBItems = new List<PHBItem>();
    const int PHBRankCount = 10;

    GameObject phbPanel;
    Transform content;
    Button btn_Close;
    Text txt_curProcess;
    /// <summary>
    /// Assigned in the Inspector. Awake instantiates it PHBRankCount times under content, so it
    /// must carry a PHBItem component.
    /// </summary>
    public GameObject pbhItemPrefab;

    void Awake()
    {
        phbPanel = transform.Find("MainPanel").gameObject;
        content = transform.Find("MainPanel/PHBBg/SV_PHB/Viewport/Content");
        txt_curProcess = transform.Find("MainPanel/Text").GetComponent<Text>();
        btn_Close = transform.Find("MainPanel/Btn_Close").GetComponent<Button>();
        btn_Close.onClick.AddListener(OnCloseClick);
        //订阅排行榜设置方法
        EventCenter.AddListener<int,string>(EventType.SetPHBCanvas, SetPHBCanvas);
        //订阅打开排行榜方法
        EventCenter.AddListener(EventType.OpenPHBCanvas, OpenPHBCanvas);
        //初始化排行榜item子元素
        for (int i = 0; i < PHBRankCount; i++)
        {
            // InitPHBItem caches the row's child components and has to run before any
            // UpdatePHBItem call writes to them.
            GameObject phbItem = Instantiate(pbhItemPrefab, content);
            PHBItems.Add(phbItem.GetComponent<PHBItem>());
            //执行一次该脚本的初始化
            PHBItems[i].InitPHBItem();
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<int, string>(EventType.SetPHBCanvas, SetPHBCanvas);
        EventCenter.RemoveListener(EventType.OpenPHBCanvas, OpenPHBCanvas);
    }

    void SetPHBCanvas(int index, string rankIndex)
    {
        SetPHBData(index,rankIndex);
    }

    void OpenPHBCanvas()
    {
        phbPanel.SetActive(true);
    }

    void OnCloseClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        phbPanel.SetActive(false);
        // Moves the scroll content back to its origin, so the next opening starts from the first
        // rows.
        content.localPosition = Vector3.zero;
    }


    /// <summary>
    /// 设置排行榜数据
    /// </summary>
    /// <param name="index">0--闯关，1--对战</param>
    void SetPHBData(int index, string rankIndex)
    {
        // An index of 0 reads passRanks and labels scores as levels cleared; any other value reads
        // vectorRanks and labels them as wins. rankIndex is shown as given after the fixed prefix.
        if (index == 0)
        {
            // Entries map onto rows by position, so the ranking list is expected to hold at most
            // PHBRankCount entries.
            for (int i = 0; i < UnitySingleton<PointGameDataMgr>.Instance.passRanks.Count; i++)
            {
                PHBItems[i].UpdatePHBItem(UnitySingleton<PointGameDataMgr>.Instance.passRanks[i].rankIndex,
                                        UnitySingleton<PointGameDataMgr>.Instance.passRanks[i].passCount,
                                        UnitySingleton<PointGameDataMgr>.Instance.passRanks[i].userName,
                                        UnitySingleton<PointGameDataMgr>.Instance.passRanks[i].headUrl, index);
            }

            txt_curProcess.text = "您的当前排名为：" + rankIndex;

            //遍历自己的排名数据之后剩下的item栏，为空展示
            for (int j = UnitySingleton<PointGameDataMgr>.Instance.passRanks.Count; j < PHBRankCount; j++)
            {
                // With three entries, rows 3 to 9 get ranks 4 to 10, a zero score, the placeholder
                // name and a null url, which hides their avatars.
                PHBItems[j].UpdatePHBItem(j + 1, 0, "暂时无人上榜", null, index);
            }
        }
        else
        {
            for (int i = 0; i < UnitySingleton<PointGameDataMgr>.Instance.vectorRanks.Count; i++)
            {
                PHBItems[i].UpdatePHBItem(UnitySingleton<PointGameDataMgr>.Instance.vectorRanks[i].rankIndex,
                                        UnitySingleton<PointGameDataMgr>.Instance.vectorRanks[i].passCount,
                                        UnitySingleton<PointGameDataMgr>.Instance.vectorRanks[i].userName,
                                        UnitySingleton<PointGameDataMgr>.Instance.vectorRanks[i].headUrl, index);
            }

            txt_curProcess.text = "您的当前排名为：" + rankIndex;

            //遍历自己的排名数据之后剩下的item栏，为空展示
            for (int j = UnitySingleton<PointGameDataMgr>.Instance.vectorRanks.Count; j < PHBRankCount; j++)
            {
                PHBItems[j].UpdatePHBItem(j + 1, 0, "暂时无人上榜", null, index);
            }
        }

    }
}
