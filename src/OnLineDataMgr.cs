/*
 * Runs a timed two-sided match, either against a simulated opponent whose progress advances after
 * random delays or against a remote player whose progress is polled from a server.
 * InitOnLineDataMgr fills pointDataItems from the shared online data table, using random indices
 * in AI mode or the gate list that UpdateMatch stored in PVP mode, so in PVP it must run after a
 * successful match. StartGame launches one coroutine, Update counts GameTime down once isTimeStart
 * is also set, and GameOver stops the coroutine. Outcomes are reported through EventCenter
 * broadcasts of UpdateEnemyProgress and OnLineGameOver. The HTTP calls all send roomId and
 * difficulty, and a 403 reply sends the player back to the login scene.
 */
using Newtonsoft.Json.Linq;
using PointGame24;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PVP模式
/// </summary>
public class OnLineDataMgr : MonoBehaviour
{
    [Header("是否开始游戏时间")]
    public  bool isTimeStart=false;
    /// <summary>
    /// Set in Awake, so the most recently awakened component becomes the shared instance.
    /// </summary>
    public static   OnLineDataMgr Instance;

    /// <summary>
    /// Rebuilt by InitOnLineDataMgr with one item per question, in question order.
    /// </summary>
    public List<PointDataItem> pointDataItems = new List<PointDataItem>();

    //敌人每道题所需时间
    float[,] AICalculateTime = new float[,] { { 10f, 25f }, { 25f, 35f }, { 35f, 60f }, { 60f, 90f }, { 90f, 120f } };

    /// <summary>
    /// Also divides 240 to size the index bands, so 0 throws a divide-by-zero error and values
    /// above 240 give a band width of 0; in PVP mode it must not exceed the ten entries UpdateMatch
    /// stores in gateIndex.
    /// </summary>
    public int questionCount = 10;  //题目数量
    public DiffcultyType diffcultyType;   //目前难度

    public string roomId = "";

    /// <summary>
    /// Filled by UpdateMatch from the server's listcalc array; each entry is an offset inside that
    /// question's band of the data table.
    /// </summary>
    List<int> gateIndex = new List<int>();    //闯关关卡
    public bool IsUseAI;
    bool isGameStart = false;

    /// <summary>
    /// GameTime left on the clock when the AI last solved a question; used as the tie-breaker
    /// against curSelfTime.
    /// </summary>
    float curAITime = 0;

    /// <summary>
    /// Round length in seconds; it seeds GameTime, curSelfTime and curAITime.
    /// </summary>
    public float GameAllTime => 180;    //3分钟=180
    Coroutine ai;
    Coroutine pvp;

    public int curSelfProcess = 0;   //自己当前进度
    /// <summary>
    /// Compared with curAITime when progress is tied, and sent to the server truncated to whole
    /// seconds.
    /// </summary>
    public float curSelfTime = 0;   //自己当前时间

    public int curEnemyProcess = 0;   //敌人当前进度

    /// <summary>
    /// Cached so the pause between AI steps does not allocate a new wait object each time.
    /// </summary>
    WaitForSeconds gateRate = new WaitForSeconds(1.5f);        //访问关卡的频率     
    public float GameTime = 0;       //TIME

    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 初始化题目进度数据
    /// </summary>
    public void InitOnLineDataMgr()
    {
        pointDataItems.Clear();
        curSelfProcess = 0;
        curEnemyProcess = 0;
        isGameStart = false;
        isTimeStart = false;
        // All three clocks start at the full 180 seconds, so a timeout with both sides at 0
        // progress compares 180 > 180 and reports a loss.
        GameTime = GameAllTime;
        curSelfTime = GameAllTime;     // 0态取固定时间
        curAITime = GameAllTime;
        // With 10 questions the width is 240 / 10 = 24, so question i draws from indices 24*i up
        // to 24*i + 23 of the difficulty's row.
        int pacing = 240 / questionCount;
        for (int i = 0; i < questionCount; i++)
        {
            int index;
            if(Instance.IsUseAI)//AI模式下随机取题
            {
                // The integer Random.Range excludes its upper bound, so for i = 2 the index falls
                // between 48 and 71.
                index = UnityEngine.Random.Range(i * pacing, (i + 1) * pacing);
            }
            else//使用闯关列表
            {
                // Treats the server value as 1-based within the band: gateIndex[3] = 5 gives 5 +
                // 72 - 1 = 76.
                index = gateIndex[i] + (i) * pacing -1;
            }

            // The difficulty picks the row and the computed index picks the column of the
            // two-dimensional item table.
            pointDataItems.Add(UnitySingleton<PointGameDataMgr>.Instance.onlineData.pointDataitems[(int)diffcultyType, index]);
        }
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public void StartGame()
    {
        //PVP模式 和 AI模式开启游戏
        if (IsUseAI)
        {
            // Only the coroutine matching IsUseAI is started, and GameOver checks the same flag to
            // decide which one to stop, so the flag must not change during a round.
            ai = StartCoroutine(GameAI());
        }
        else
        {
            pvp = StartCoroutine(PVPGame());
        }
        // Marks the round as running, but Update's countdown also waits for isTimeStart.
        isGameStart = true;
    }
    /// <summary>
    /// 游戏对战中
    /// </summary>
    /// <returns></returns>
    IEnumerator PVPGame()
    {
        // Runs until GameOver stops the coroutine; each request is sent without waiting for the
        // previous reply, so one goes out every 3 seconds regardless.
        while (true)
        {
            Instance.GetGateInfoFromServer((int process, int status) => {
                curEnemyProcess = process;
                EventCenter.Broadcast(EventType.UpdateEnemyProgress);

                // Status 2 or 3 ends the round as a loss; any other status leaves the round
                // running and only updates the opponent's progress.
                if (status == 1)           //1表示自己获胜
                {
                    EventCenter.Broadcast<bool>(EventType.OnLineGameOver, true);
                }
                else if (status == 2 || status == 3)
                {
                    EventCenter.Broadcast<bool>(EventType.OnLineGameOver, false);
                }
            });
            yield return new WaitForSeconds(3f);
        }
    }
    /// <summary>
    /// AI游戏中
    /// </summary>
    IEnumerator GameAI()
    {
        // Gives the player a 4-second head start before the AI's first timer begins.
        yield return new WaitForSeconds(4f);

        float min = AICalculateTime[(int)diffcultyType, 0];
        float max = AICalculateTime[(int)diffcultyType, 1];
        // The AI always plays ten steps, whatever questionCount is.
        for (int i = 0; i < 10; i++)
        {
          
            // For difficulty 0 each step takes 10 to 25 seconds, plus the 1.5-second gateRate
            // pause after every step except the tenth.
            float time = UnityEngine.Random.Range(min, max);

            yield return new WaitForSeconds(time);
            curEnemyProcess++;
            // Records the remaining clock at the moment of this solve, for the tie-break in
            // Update.
            curAITime = GameTime;
            EventCenter.Broadcast(EventType.UpdateEnemyProgress);

            // The AI finishing all ten steps is reported as a loss for the player; the loop then
            // ends on its own.
            if (curEnemyProcess >= 10)
            {
                EventCenter.Broadcast<bool>(EventType.OnLineGameOver, false);
            }
            else
            {
                yield return gateRate;
            }
        }
    }
    public void GameOver()
    {
        if (IsUseAI)
        {
            // Nulls the handle so a second GameOver call does not try to stop the same coroutine
            // again.
            if (ai != null)
                StopCoroutine(ai);
            ai = null;
        }
        else
        {
            if (pvp != null)
                StopCoroutine(pvp);
            pvp = null;
        }
        isGameStart = false;
    }
    private void Update()
    {
        if (isGameStart&&isTimeStart)
        {
            GameTime -= Time.deltaTime;
            if (GameTime <= 0)
            {
                // Clearing the flag makes this timeout branch run only once.
                isGameStart = false;
                // Only AI mode is decided by the local clock; in PVP mode the result comes from
                // the server status polled in PVPGame.
                if (IsUseAI)
                {
                    if (curSelfProcess == curEnemyProcess)         //关卡相同，比较剩余时间
                    {
                        // Example: both at 5 questions with curSelfTime 40 and curAITime 35 gives
                        // a win; equal times give a loss because the test is strict.
                        EventCenter.Broadcast<bool>(EventType.OnLineGameOver, curSelfTime>curAITime);
                    }
                    else                              //判断关卡数高低
                    {
                        EventCenter.Broadcast<bool>(EventType.OnLineGameOver, curSelfProcess > curEnemyProcess);
                    }
                }
            }

        }
    }
    /// <summary>
    /// 发起对战匹配
    /// </summary>
    /// <param name="eventCallBack">请求成功</param>
    public void StartMatch(Action eventCallBack)
    {
        //给服务器发送一个请求
        Dictionary<string, string> dict1 = new Dictionary<string, string>();
        dict1.Add("roomcode", roomId);
        dict1.Add("difficulty", ((int)diffcultyType).ToString());
        //用来计算签名
        Dictionary<string, string> dict = dict1.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        // The key-sorted dictionary is passed alongside the parallel name and value arrays, which
        // carry the same two fields.
        UnitySingleton<NetWork>.Instance.NetPost(WebURL.MatchReqURL, WebURL.URLHeader,
           WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken),
           new string[] { "roomcode", "difficulty" }, new string[] { roomId, ((int)diffcultyType).ToString() },
           dict, (string serverData) => {

             JObject jo=   JObject.Parse(serverData);
               Debug.Log("StartMatch成功发起了请求");

               if ((int)jo["code"]==200)
               {
                   // Adopts the room code the server assigns; later match, cancel and progress
                   // calls send it back.
                   roomId = jo["data"]["roomcode"].ToString();
                   Debug.Log("房间的id为"+roomId);
                   Debug.Log("发起匹配请求" + serverData);
                   eventCallBack();
               }
               else if ((int)jo["code"] == 403)
               {
                   // A 403 flags the login as expired and reloads the login scene without invoking
                   // the callback.
                   UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
                   UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
               }
               else
               {
                   Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
                   NetWork.Instance.SetError(serverData);
               }
           });
    }
    /// <summary>
    /// 对战匹配更新接口
    /// </summary>
    /// <param name="eventCallBack">匹配成功，用户名，状态</param>
    public void UpdateMatch(Action<bool,string,int> eventCallBack)
    {
        Debug.Log("更新接口调用,房间号：" + roomId);

        //给服务器发送一个请求
        Dictionary<string, string> dict1 = new Dictionary<string, string>();
        dict1.Add("roomcode", roomId);
        dict1.Add("difficulty", ((int)diffcultyType).ToString());

        Dictionary<string, string> dict = dict1.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetPost(WebURL.MatchReqURL, WebURL.URLHeader,
           WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken),
           new string[] { "roomcode", "difficulty" }, new string[] { roomId, ((int)diffcultyType).ToString() },
           dict, (string serverData) => {

               JObject jo = JObject.Parse(serverData);
               if ((int)jo["code"] == 200)
               {
                   roomId = jo["data"]["roomcode"].ToString();
                   // Status 1 means an opponent was found; listcalc must then hold at least ten
                   // entries, or the indexer throws.
                   if ((int)jo["data"]["status"] == 1)//匹配成功
                   {
                       //关卡信息收到
                       gateIndex.Clear();
                       for (int i = 0; i < 10; i++)
                       {
                           gateIndex.Add((int)jo["data"]["listcalc"][i]);
                       }
                       Debug.Log("匹配成功:" + serverData);

                       string username = jo["data"]["username"].ToString();
                       // The third argument is 0 for a found or still-pending match and 1 when the
                       // server returned an error code.
                       eventCallBack(true, username,0);

                   }
                   else//匹配未成功
                   {
                       Debug.Log("匹配失败:" + serverData);
                       eventCallBack(false, "", 0);
                   }
                 
               }
               else if ((int)jo["code"] == 403)
               {
                   UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
                   UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
               }
               else
               {
                   Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
                   NetWork.Instance.SetError(serverData);
                   // The only error branch in this file that still invokes the callback, so the
                   // caller can stop polling.
                   eventCallBack(false, "", 1);
               }
           });
    }
    /// <summary>
    /// 对战匹配--取消匹配
    /// </summary>
    /// <param name="eventCallBack">匹配取消成功</param>
    public void CancelMatch(Action eventCallBack)
    {
        Debug.Log("调用取消接口,房间号：" + roomId);
        //给服务器发送一个请求
        Dictionary<string, string> dict1 = new Dictionary<string, string>();
        dict1.Add("roomcode", roomId);
        dict1.Add("difficulty", ((int)diffcultyType).ToString());

        Dictionary<string, string> dict = dict1.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetPost(WebURL.CancelMatchReqURL, WebURL.URLHeader,
           WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken),
           new string[] { "roomcode", "difficulty" }, new string[] {roomId.ToString(), ((int)diffcultyType).ToString() },
           dict, (string serverData) => {
               JObject jo = JObject.Parse(serverData);
               if ((int)jo["code"] == 200)
               {
                   Debug.Log("取消成功" + serverData);

                   //发出事件通知
                   eventCallBack();


               }
               else if ((int)jo["code"] == 999)
               {
                   // A 999 reply is only logged; the callback is not invoked, so the caller keeps
                   // its matching state.
                   Debug.Log("取消失败" + serverData);
               }
               else if ((int)jo["code"] == 403)
               {
                   UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
                   UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
               }
               else
               {
                   Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
                   NetWork.Instance.SetError(serverData);
               }
           });
    }
    /// <summary>
    /// 将自己的进度发送到服务器
    /// </summary>
    /// <param name="eventCallBack"></param>
    public void SendGateInfoToServer(Action eventCallBack)
    {
        Dictionary<string, string> dict1 = new Dictionary<string, string>();
        dict1.Add("roomcode", roomId);
        // Remaining time is truncated to whole seconds, e.g. 37.8 becomes 37.
        dict1.Add("surplustime", ((int)curSelfTime).ToString());
        dict1.Add("alreadys", curSelfProcess.ToString());
        dict1.Add("difficulty", ((int)diffcultyType).ToString());

        Dictionary<string, string> dict = dict1.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetPost(WebURL.SendFightDataURL, WebURL.URLHeader,
          WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken),
          new string[] { "roomcode", "surplustime", "alreadys", "difficulty" }, new string[] { roomId.ToString(), ((int)curSelfTime).ToString(), curSelfProcess.ToString(), ((int)diffcultyType).ToString() },
          dict, (string serverData) => {

          JObject jo=  JObject.Parse(serverData);
              if ((int)jo["code"]==200)
              {
                  Debug.Log("发送自己的答题情况" + serverData);
                  eventCallBack();
              }
              else if ((int)jo["code"] == 403)
              {
                  UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
                  UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
              }
              else
              {
                  Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
                  NetWork.Instance.SetError(serverData);
              }
          });

    }
    /// <summary>
    /// 从服务器获取敌人的当前关卡数和对局状态
    /// </summary>
    /// <param name="eventCallBack">第一个参数为对手关卡，第二个为对局状态</param>
    public void GetGateInfoFromServer(Action<int,int> eventCallBack)
    {
        Dictionary<string, string> dict1 = new Dictionary<string, string>();
        dict1.Add("roomcode", roomId);
        dict1.Add("difficulty", ((int)diffcultyType).ToString());

        Dictionary<string, string> dict = dict1.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        // Room and difficulty travel in the GET URL, while the sorted dictionary is still passed
        // to NetGet.
        UnitySingleton<NetWork>.Instance.NetGet(WebURL.GetFightDataURL(roomId, ((int)diffcultyType)), WebURL.URLHeader,
           WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken),dict,(serverData) => 
           {
               JObject jo = JObject.Parse(serverData);
               if ((int)jo["code"] == 200)
               {
                   // alreadys is the opponent's answered count and status is the match state
                   // interpreted in PVPGame.
                   int p = (int)jo["data"]["alreadys"];
                   int status = (int)jo["data"]["status"];
                   Debug.Log("获取别人的答题反馈" + serverData);
                   eventCallBack(p, status);

               }
               else if ((int)jo["code"] == 403)
               {
                   UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = true;
                   UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
               }
               else
               {
                   Debug.LogError($"请求失败，错误代码{jo["code"]}，错误信息：{jo["message"]}");
                   NetWork.Instance.SetError(serverData);
               }
           });
    }
    //处理程序暂停game over
    private void OnApplicationPause(bool pause)
    {
        //回到前台
        if (!pause)
        {
            // Returning from the background during an AI round ends it as a loss; PVP rounds are
            // left to the server.
            if (isGameStart && IsUseAI)
            {
                EventCenter.Broadcast<bool>(EventType.OnLineGameOver, false);
            }
        }
    }
}
