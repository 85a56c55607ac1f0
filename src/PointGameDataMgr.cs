using Newtonsoft.Json.Linq;
using PointGame24;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the puzzle tables and the signed-in user's data: name, hints, wins, progress per chapter
/// and the two leaderboards, kept in step with the server.
/// </summary>
public class PointGameDataMgr : UnitySingleton<PointGameDataMgr>
{
    public const int ChapterCount = 6;
    public const int GateCount = 240;

    public PointData gateData;      //闯关题库 [章节, 关卡]
    public PointData onlineData;    //对战题库 [难度, 题目]

    public int curZJIndex = 1;      //当前章节，从1开始
    public int curGateIndex = 1;    //当前关卡，从1开始

    public string UserToken;
    public string UserName;
    public int TipCount;
    public int WinAllCount;

    public List<RankItem> passRanks = new List<RankItem>();
    public List<RankItem> vectorRanks = new List<RankItem>();

    /// <summary>
    /// The highest level passed in each chapter; the one after it is the next to play.
    /// </summary>
    private int[] passGates = new int[ChapterCount];

    protected override void Awake()
    {
        base.Awake();
        gateData = new PointData("GateData", ChapterCount, GateCount);
        onlineData = new PointData("OnlineData", 5, GateCount);
    }

    /// <summary>
    /// Takes the signed-in user's token and fetches the user's name, hints, wins and progress;
    /// callBack, when given, runs once they are in.
    /// </summary>
    public void InitToken(Action callBack = null)
    {
        UserToken = UnitySingleton<UserAccountMgr>.Instance.Token;
        Get(WebURL.UserInfoURL, (data) =>
        {
            UserName = data["username"].ToString();
            TipCount = (int)data["tipcount"];
            WinAllCount = (int)data["wincount"];
            passGates = data["passgates"].ToObject<int[]>();
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    public bool GetCurrentGateIsPass()
    {
        return curGateIndex <= passGates[curZJIndex - 1];
    }

    /// <summary>
    /// A level of the current chapter: passed, the next to play, or locked.
    /// </summary>
    public GateMsg GetGateMsg(int gateIndex)
    {
        int passed = passGates[curZJIndex - 1];
        if (gateIndex <= passed)
        {
            return GateMsg.Pass;
        }
        return gateIndex == passed + 1 ? GateMsg.UnLockAndUnPass : GateMsg.Lock;
    }

    /// <summary>
    /// Records the current level as passed and tells the server.
    /// </summary>
    public void PassGate()
    {
        passGates[curZJIndex - 1] = Math.Max(passGates[curZJIndex - 1], curGateIndex);
        Post(WebURL.PassGateURL, new string[] { "zjindex", "gateindex" }, new string[] { curZJIndex.ToString(), curGateIndex.ToString() }, (data) => { });
    }

    public string GetTip()
    {
        return gateData.pointDataitems[curZJIndex - 1, curGateIndex - 1].tip;
    }

    public void UseTipFromServer(Action callBack)
    {
        Post(WebURL.UseTipURL, new string[0], new string[0], (data) =>
        {
            TipCount = (int)data["tipcount"];
            callBack();
        });
    }

    /// <summary>
    /// A watched ad adds hints on the server.
    /// </summary>
    public void WatchAdvFromServer(Action callBack)
    {
        Post(WebURL.WatchAdvURL, new string[0], new string[0], (data) =>
        {
            TipCount = (int)data["tipcount"];
            callBack();
        });
    }

    public void UpdateWinCountToServer(Action callBack)
    {
        Post(WebURL.AddWinURL, new string[0], new string[0], (data) =>
        {
            WinAllCount = (int)data["wincount"];
            callBack();
        });
    }

    /// <summary>
    /// A two-player win, which the server counts itself.
    /// </summary>
    public void AddWinCount()
    {
        WinAllCount++;
    }

    /// <summary>
    /// Fetches the wins board into vectorRanks; the callback gets the user's own rank.
    /// </summary>
    public void UpdateVectorPHBRank(Action<string> callBack)
    {
        GetRank(WebURL.WinRankURL, vectorRanks, callBack);
    }

    /// <summary>
    /// Fetches the levels-passed board into passRanks; the callback gets the user's own rank.
    /// </summary>
    public void UpdatePassPHBRank(Action<string> callBack)
    {
        GetRank(WebURL.PassRankURL, passRanks, callBack);
    }

    public void GetUserIsAdult(Action<bool> callBack)
    {
        Get(WebURL.IsAdultURL, (data) =>
        {
            callBack((bool)data["isadult"]);
        });
    }

    private void GetRank(string url, List<RankItem> ranks, Action<string> callBack)
    {
        Get(url, (data) =>
        {
            ranks.Clear();
            foreach (JToken item in data["list"])
            {
                ranks.Add(new RankItem
                {
                    rankIndex = (int)item["rankIndex"],
                    passCount = (int)item["count"],
                    userName = item["username"].ToString(),
                    headUrl = item["headurl"].ToString()
                });
            }
            callBack(data["rank"].ToString());
        });
    }

    private void Get(string url, Action<JToken> onSuccess)
    {
        UnitySingleton<NetWork>.Instance.NetGet(url, WebURL.URLHeader, WebURL.GetHeaderToken(UserToken),
            new Dictionary<string, string>(), (serverData) => OnServerData(serverData, onSuccess));
    }

    private void Post(string url, string[] keys, string[] values, Action<JToken> onSuccess)
    {
        UnitySingleton<NetWork>.Instance.NetPost(url, WebURL.URLHeader, WebURL.GetHeaderToken(UserToken),
            keys, values, (serverData) => OnServerData(serverData, onSuccess));
    }

    /// <summary>
    /// 403 means the login has expired: back to the login scene, as OnLineDataMgr does.
    /// </summary>
    private void OnServerData(string serverData, Action<JToken> onSuccess)
    {
        JObject jo = JObject.Parse(serverData);
        if ((int)jo["code"] == 200)
        {
            onSuccess(jo["data"]);
        }
        else if ((int)jo["code"] == 403)
        {
            UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
            UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
        }
        else
        {
            Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
            UnitySingleton<NetWork>.Instance.SetError(serverData);
        }
    }
}
