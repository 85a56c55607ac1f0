/*
 * Tests the game's managers against a running test server: registration and logins, hint counts
 * and ad rewards, saved progress and leaderboards, two-player matching, ad reports, and the return
 * to login after a server restart. Each test starts a request through a manager, then advances
 * frames with Harness.Steps or Harness.StepUntil until a callback or a changed field shows the
 * reply has arrived. The shared manager singletons act for whichever user Data.UserToken currently
 * names, so a test switches users by setting that token.
 */
using System;
using System.Linq;
using PointGame24;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV;
using Xunit;

public class ServerTests
{
    public ServerTests()
    {
        // No scene of an earlier test runs on beside the managers called here.
        Engine.Reset();
    }

    static PointGameDataMgr Data
    {
        get { return UnitySingleton<PointGameDataMgr>.Instance; }
    }

    /// <summary>
    /// Drives the real login panel as a user would. One frame lets the panel set up before its
    /// fields are looked up, and three more frames give the request time to answer. The tip shows
    /// an error after a failed login and is empty after a successful one.
    /// </summary>
    static string Login(string phone, string password)
    {
        GameObject canvas = new GameObject("LoginCanvas");
        canvas.AddComponent<LoginPanel>();
        Harness.Steps(1);
        canvas.transform.Find("LoginPanel/Acccount/InputField").GetComponent<InputField>().text = phone;
        canvas.transform.Find("LoginPanel/Password/InputField").GetComponent<InputField>().text = password;
        canvas.transform.Find("LoginPanel/Btn_LoginSure").GetComponent<Button>().onClick.Invoke();
        Harness.Steps(3);
        UnityEngine.Object.Destroy(canvas);
        return canvas.transform.Find("LoginPanel/Tip").GetComponent<Text>().text;
    }

    [Fact]
    public void SignInsGiveTokens()
    {
        // The eight fastest-changing digits of the tick count give an eleven-character number that
        // differs per run, so registration does not hit an account left over from an earlier run.
        string phone = "139" + DateTime.Now.Ticks.ToString().Substring(10, 8);
        bool? registered = null;
        UserAccountMgr.Instance.RegisterToServer(phone, "secret123", "secret123", "a@b.c", (ok, error) => registered = ok);
        Harness.StepUntil(() => registered != null);
        Assert.True(registered);
        Assert.Equal("提示：账号或密码错误", Login(phone, "wrong1234"));
        Assert.Equal("", Login(phone, "secret123"));
        Assert.Equal(phone, UserAccountMgr.Instance.LoginedAccount);

        string token = UserAccountMgr.Instance.Token;
        // Each later login counts as done once the stored token differs from the one before it.
        UserAccountMgr.Instance.WXLoginToServer("code42", "", (ok, error) => Assert.True(ok));
        Harness.StepUntil(() => UserAccountMgr.Instance.Token != token);
        Assert.Equal("wx_code42", PlayerPrefs.GetString("PointGame_OpenID"));
        token = UserAccountMgr.Instance.Token;
        UserAccountMgr.Instance.LocalLoginToServer("open1", "Nick", (ok, error) => Assert.True(ok));
        Harness.StepUntil(() => UserAccountMgr.Instance.Token != token);
        Assert.NotNull(Harness.NewUser());
    }

    [Fact]
    public void HintsGoDownToZeroAndAdsAddThree()
    {
        Harness.NewUser();
        // A new user starts with three hints; a fourth use at zero must leave the count at zero,
        // not below it.
        Assert.Equal(3, Data.TipCount);
        for (int i = 0; i < 4; i++)
        {
            Data.UseTipFromServer(() => { });
            Harness.Steps(2);
        }
        Assert.Equal(0, Data.TipCount);
        Data.WatchAdvFromServer(() => { });
        // Watching an ad adds three hints, so 0 becomes 3.
        Harness.StepUntil(() => Data.TipCount == 3);
    }

    [Fact]
    public void ProgressAndBoardsAreKept()
    {
        string token = Harness.NewUser();
        Data.curZJIndex = 2;
        Data.curGateIndex = 1;
        Data.PassGate();
        Harness.Steps(2);
        // Setting -1 marks the count as stale, so seeing 3 again shows that InitToken has reloaded
        // the user's state, including the pass just saved.
        Data.TipCount = -1;
        Data.InitToken();
        Harness.StepUntil(() => Data.TipCount == 3);
        // Passing gate 1 leaves gate 2 open but unplayed and gate 3 still locked.
        Assert.Equal(GateMsg.Pass, Data.GetGateMsg(1));
        Assert.Equal(GateMsg.UnLockAndUnPass, Data.GetGateMsg(2));
        Assert.Equal(GateMsg.Lock, Data.GetGateMsg(3));

        Data.UpdateWinCountToServer(() => { });
        Harness.StepUntil(() => Data.WinAllCount == 1);
        string winRank = null;
        string passRank = null;
        Data.UpdateVectorPHBRank(rank => winRank = rank);
        Data.UpdatePassPHBRank(rank => passRank = rank);
        Harness.StepUntil(() => winRank != null && passRank != null);
        // The win board keeps the win count in passCount, and each board's rankIndex must match
        // the rank string its callback returned.
        Assert.Contains(Data.vectorRanks, r => r.userName == Data.UserName && r.passCount == 1 && r.rankIndex.ToString() == winRank);
        Assert.Contains(Data.passRanks, r => r.userName == Data.UserName && r.rankIndex.ToString() == passRank);
    }

    [Fact]
    public void TwoUsersAreMatchedAndRefereed()
    {
        OnLineDataMgr mgr = new GameObject("OnLineDataMgr").AddComponent<OnLineDataMgr>();
        string[] tokens = { Harness.NewUser(), Harness.NewUser() };
        string[] names = new string[2];
        string[] rooms = new string[2];
        PointDataItem[][] puzzles = new PointDataItem[2][];
        mgr.diffcultyType = DiffcultyType.Hard;
        // The first opens a room, which it may cancel; then it opens another, and the second joins it.
        Data.UserToken = tokens[0];
        // An empty roomId asks to open a room; with nobody waiting, the reply is not ok.
        mgr.roomId = "";
        mgr.UpdateMatch((ok, name, state) => Assert.False(ok));
        Harness.Steps(2);
        bool cancelled = false;
        mgr.CancelMatch(() => cancelled = true);
        Harness.StepUntil(() => cancelled);
        // Iteration 0 has user 0 open a room, iteration 1 has user 1 join with an empty roomId,
        // and iteration 2 has user 0 poll its own room. Puzzles are read from iteration 1 onward.
        for (int i = 0; i < 3; i++)
        {
            Data.UserToken = tokens[i % 2];
            mgr.roomId = i == 2 ? rooms[0] : "";
            int user = i % 2;
            mgr.UpdateMatch((ok, name, state) => names[user] = name);
            Harness.Steps(2);
            rooms[user] = mgr.roomId;
            if (i > 0)
            {
                mgr.InitOnLineDataMgr();
                puzzles[user] = mgr.pointDataItems.ToArray();
            }
        }
        Assert.Equal(rooms[0], rooms[1]);
        Assert.Equal(puzzles[0], puzzles[1]);
        Assert.NotEqual("", names[0]);
        Assert.NotEqual(names[0], names[1]);

        int[] status = new int[2];
        int[] seen = new int[2];
        for (int solved = 9; solved <= 10; solved++)
        {
            Data.UserToken = tokens[0];
            mgr.curSelfProcess = solved;
            mgr.SendGateInfoToServer(() => { });
            Harness.Steps(2);
            for (int user = 0; user < 2; user++)
            {
                Data.UserToken = tokens[user];
                // The for variable is shared by every iteration, so u gives each callback its own
                // slot.
                int u = user;
                mgr.GetGateInfoFromServer((p, s) => { seen[u] = p; status[u] = s; });
                Harness.Steps(2);
            }
        }
        // User 0 sees its opponent at 0 and user 1 sees 10; after the report of ten, the two get
        // statuses 1 and 2.
        Assert.Equal((0, 10, 1, 2), (seen[0], seen[1], status[0], status[1]));
        UnityEngine.Object.Destroy(mgr.gameObject);
    }

    [Fact]
    public void AnAdReportIsAccepted()
    {
        Harness.NewUser();
        bool? accepted = null;
        UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_rewardVideoPosId, 1, 2, ok => accepted = ok);
        Harness.StepUntil(() => accepted != null);
        Assert.True(accepted);
    }

    [Fact]
    public void ARestartedServerSendsTheGameBackToLogin()
    {
        string loaded = null;
        // Scene loads are recorded instead of built, so the test can check which scene the game
        // asks for.
        Engine.SceneBuilder = scene => loaded = scene;
        Harness.NewUser();
        Harness.StartServer(180);
        Data.UseTipFromServer(() => { });
        Harness.StepUntil(() => loaded != null);
        // The hook and the flag are reset so that later tests start normally.
        Engine.SceneBuilder = null;
        Assert.Equal("LoginScene", loaded);
        Assert.True(UserAccountMgr.Instance.isLoginOutTime);
        UserAccountMgr.Instance.isLoginOutTime = false;
    }
}
