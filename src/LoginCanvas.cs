/*
 * Runs the sign-in screen. Start shows a two-second timeout notice when UserAccountMgr flags one,
 * then calls PreLogin. PreLogin shows the user agreement until PointGame_ReadPrivate is set; after
 * that it signs in automatically while PointGame_IsLogin is 1. WXLogin reads a device id through
 * an Android bridge, sends it to UserAccountMgr, and on success sets up the token and loads
 * PointGame24_Local. Public string-argument methods start the other paths: SetLogin splits an open
 * id and nickname, and CallbackWxLogin forwards a code and loads the main scene only for adult
 * users.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV;

public class LoginCanvas : MonoBehaviour
{
    private Button btn_Login;
    private Button btn_Register;
    private GameObject mainPanel;
    private GameObject loginPanel;
    private GameObject registerPanel;
    private GameObject loginOutTime;
    private GameObject registerSuccess;

    public GameObject privateObj;
    public Button btn_OpenPrivate;
    public Button btn_ClosePrivate;

    public GameObject wxUninstall;

    public GameObject toggle;

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.OnLoginClick, OnLoginClick);
        UnitySingleton<YFAdvMgr>.Instance.RemoveSplashOverCallBack(PreLogin);
    }

    private void Awake()
    {
        btn_Login = transform.Find("MainPanel/Btn_Login").GetComponent<Button>();
        btn_Login.onClick.AddListener(OnLoginClick);

        btn_Register = transform.Find("MainPanel/Btn_Register").GetComponent<Button>();
        btn_Register.onClick.AddListener(OnRegisterClick);

        mainPanel = transform.Find("MainPanel").gameObject;
        loginPanel = transform.Find("LoginPanel").gameObject;
        registerPanel = transform.Find("RegisterPanel").gameObject;
        loginOutTime = transform.Find("MainPanel/LoginOutTime").gameObject;
        registerSuccess = transform.Find("MainPanel/RegisterSuccess").gameObject;
        // OnLoginClick can be reached from the button and from the OnLoginClick event. OnDestroy
        // removes only the event listener.
        EventCenter.AddListener(EventType.OnLoginClick, OnLoginClick);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime)
        {
            StartCoroutine(LoginOutTime());
        }
        PreLogin();
    }

    private void PreLogin()
    {
        //访问权隐私政策版本
        if (PlayerPrefs.GetInt("PointGame_ReadPrivate", 0) == 0)
        {
            EventCenter.Broadcast(EventType.ShowUserXieYi);
            return;
        }

        // A missing PointGame_IsLogin counts as 1, so a first launch past the agreement signs in
        // without a tap.
        if (PlayerPrefs.GetInt("PointGame_IsLogin", 1) == 1)
        {
            WXLogin();
        }
    }

    private void OnRegisterClick()
    {
        mainPanel.SetActive(false);
        registerPanel.SetActive(true);
    }

    private void OnLoginClick()
    {
        WXLogin();
    }

    private IEnumerator LoginOutTime()
    {
        loginOutTime.SetActive(true);
        // The flag is cleared at once, so the notice shows only once per timeout.
        UnitySingleton<UserAccountMgr>.Instance.isLoginOutTime = false;
        yield return new WaitForSeconds(2);
        loginOutTime.SetActive(false);
    }

    /// <summary>
    /// Public coroutine; a caller has to run it with StartCoroutine for the two-second notice to
    /// show and hide.
    /// </summary>
    public IEnumerator RegisterSuccess()
    {
        registerSuccess.SetActive(true);
        yield return new WaitForSeconds(2);
        registerSuccess.SetActive(false);
    }

    public void ShowThePrivatePanel(bool isUser)
    {
        if (isUser)
        {
            EventCenter.Broadcast(EventType.ShowUserXieYi);
        }
        else
        {
            EventCenter.Broadcast(EventType.ShowPrivateZC);
        }
    }

    public void WXLogin()
    {
        EventCenter.Broadcast(EventType.OpenWaitPanel, true);
        // The login key is the device id from GetAndroidID with a fixed string appended. The wait
        // panel opened above is closed in the callback whatever the outcome.
        UnitySingleton<UserAccountMgr>.Instance.SelfLoginToServer(GetAndroidID()+"com.selviro.24dcg", (bool isSuccess, string errorInfo) =>
        {
            EventCenter.Broadcast(EventType.OpenWaitPanel, false);
            if (isSuccess)
            {
                PlayerPrefs.SetInt("PointGame_IsLogin", 1);
                UnitySingleton<PointGameDataMgr>.Instance.InitToken();
                UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.PointGame24_Local);
            }
            else
            {
                // On failure the saved open id is blanked and the player stays on this screen.
                PlayerPrefs.SetString("PointGame_OpenID", "");
            }
        });
    }

    string androidid = "";
    AndroidJavaObject _ajc;

    public string GetAndroidID()
    {
        // One bridge serves every sign-in attempt.
        if (_ajc == null)
        {
            _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");
        }
        GetPhoneBaseData();
        return androidid;
    }

    void GetPhoneBaseData()
    {
        //调用安卓中的GetPhoneBaseData方法，将结果分割后取第一项作为AndroidID
        string[] phoneMsg = _ajc.Call<string>("GetPhoneBaseData").Split(',');
        // Only the first comma-separated field of the bridge's reply is kept. An empty reply gives
        // an empty id.
        androidid = phoneMsg[0];
    }

    public void LocalLogin()
    {
        Debug.Log("本地");
        PlayerPrefs.SetInt("PointGame_IsLogin", 1);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("LocalLogin");
        }
    }

    public void SetLogin(string data)
    {
        // data must contain at least two comma-separated fields, open id first and nickname
        // second; with fewer, reading list[1] throws.
        string[] list = data.Split(',');
        string openId = list[0];
        string nickName = list[1];
        EventCenter.Broadcast(EventType.OpenWaitPanel, true);
        UnitySingleton<UserAccountMgr>.Instance.LocalLoginToServer(openId, nickName, (bool isSuccess, string errorInfo) =>
        {
            EventCenter.Broadcast(EventType.OpenWaitPanel, false);
            if (isSuccess)
            {
                UnitySingleton<PointGameDataMgr>.Instance.InitToken();
                // Unlike WXLogin, this path loads MainScene after the token is set up.
                UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.MainScene);
            }
        });
    }

    public void CallbackWxLogin(string code)
    {//请求微信次服务器获取openId和token
        wxUninstall.SetActive(false);
        Debug.Log("微信登录回调");
        // Codes "0" and "-1" end the callback right after hiding wxUninstall, with no server call
        // and no wait panel.
        if (code == "0" || code == "-1")
            return;
        string _openID = PlayerPrefs.GetString("PointGame_OpenID", "");
        Debug.Log(_openID);
        _openID = "";
        EventCenter.Broadcast(EventType.OpenWaitPanel, true);
        UnitySingleton<UserAccountMgr>.Instance.WXLoginToServer(code, _openID, (bool isSuccess, string errorInfo) =>
        {
            EventCenter.Broadcast(EventType.OpenWaitPanel, false);
            if (isSuccess)
            {
                UnitySingleton<PointGameDataMgr>.Instance.InitToken();

                // After sign-in the age check runs before any scene loads. Adults go to MainScene,
                // and everyone else is handed to the Android FCMLogin method.
                UnitySingleton<PointGameDataMgr>.Instance.GetUserIsAdult((bool isadult) => 
                {
                    if (isadult)
                    {
                        UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.MainScene);
                    }
                    else
                    {
                        //没填视为未成年
                        AndroidMgr.CallAndroidMethod("FCMLogin");
                    }
                });
            }
            else
            {
                PlayerPrefs.SetString("PointGame_OpenID", "");
            }
        });
    }

    public void WXUninstall(string code)
    {
        // Ignores its argument and always shows the same native failure message.
        AndroidMgr.ShowAndroidMessage("登陆失败，请先安装微信客户端。");
    }
}
