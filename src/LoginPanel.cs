/*
 * Drives a login form. Start finds the form's widgets by hierarchy path under this object and
 * wires its two buttons. OnLoginClick checks the phone number and password locally, then builds a
 * time-stamped signature and a hashed password. It hands them to UserAccountMgr and shows the
 * shared wait panel until the reply arrives. On success it remembers the account and loads the
 * main scene; every failure, local or from the server, is shown in the tip text through SetTip.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour 
{
    private InputField input_Account;           //账号
    private InputField input_Password;          //密码
    private Button btn_Login;                   //登录按钮
    private Text txt_Tip;                       //提示文本
    private Button btn_Back;                    //返回按钮
    private GameObject mainPanel;
    private GameObject loginPanel;


    /// <summary>
    /// Every path is relative to this transform and must match the hierarchy exactly; a missing
    /// child makes Find return null and the chained call throw.
    /// </summary>
    private void Start()
    {
        mainPanel = transform.Find("MainPanel").gameObject;

        loginPanel = transform.Find("LoginPanel").gameObject;

        input_Account = transform.Find("LoginPanel/Acccount/InputField").GetComponent<InputField>();
        input_Password = transform.Find("LoginPanel/Password/InputField").GetComponent<InputField>();

        btn_Login = transform.Find("LoginPanel/Btn_LoginSure").GetComponent<Button>();
        btn_Login.onClick.AddListener(OnLoginClick);

        txt_Tip = transform.Find("LoginPanel/Tip").GetComponent<Text>();

        btn_Back = transform.Find("LoginPanel/Btn_Back").GetComponent<Button>();
        btn_Back.onClick.AddListener(OnBackClick);
    }

    /// <summary>
    /// Clears both inputs and the tip so a later visit starts empty, then swaps back to the main
    /// panel.
    /// </summary>
    private void OnBackClick()
    {
        input_Account.text = "";

        input_Password.text = "";

        SetTip();

        mainPanel.SetActive(true);
        loginPanel.SetActive(false);
    }

    private void OnLoginClick()
    {
        // The checks run in order and stop at the first failure, so an empty field is reported
        // before a wrong length.
        if(input_Account.text=="" || input_Password.text=="")
        {
            SetTip("手机号或密码不能为空!");
            return;
        }
        if(input_Account.text.Length != 11)
        {
            SetTip("手机号格式错误，请输入11位手机号!");
            return;
        }
        // Both bounds are inclusive: 8 and 16 characters pass, 7 and 17 fail.
        if(input_Password.text.Length<8 || input_Password.text.Length>16)
        {
            SetTip("密码格式错误，请输入8到16位密码!");
            return;
        }

        System.DateTime newTime = System.DateTime.Now;
        //时间戳 秒
        newTime = newTime.ToUniversalTime();
        // Ticks count 100-nanosecond steps, so subtracting the Unix-epoch tick count and dividing
        // by 10,000,000 gives Unix time in whole UTC seconds.
        string timeStamp = ((newTime.Ticks - 621355968000000000) / 10000000).ToString();

        string activate;
        string Activat = timeStamp + input_Account.text + "SALT_PLACEHOLDER";
        activate = UserAccountMgr.UserMd5(Activat);
        // UserMd5 yields 32 hex characters; inserting the stamp at index 13 splits the hash there,
        // so a 10-digit stamp gives a 42-character string.
        activate = activate.Insert(13, timeStamp);

        // Only the hash of the password plus a fixed suffix is sent, not the typed text.
        string passwordMD5 = UserAccountMgr.UserMd5(input_Password.text + "SALT_PLACEHOLDER");

        EventCenter.Broadcast(EventType.OpenWaitPanel, true);

        UserAccountMgr.Instance.LoginToServer(input_Account.text, passwordMD5, activate, (isSuccess,errorInfo) =>
            {
                // The wait panel is closed before branching, so it goes away on both success and
                // failure.
                EventCenter.Broadcast(EventType.OpenWaitPanel, false);

                if(isSuccess)
                {
                    PointGameDataMgr.Instance.InitToken();
                    // The input texts are read here, when the reply arrives, not when the button
                    // was clicked.
                    UserAccountMgr.Instance.SetRemeberAccount(1, input_Account.text, input_Password.text);
                    ScenesMgr.Instance.LoadGame(GameType.MainScene);

                }
                else
                {
                    SetTip(errorInfo);
                }
            });
    }

    /// <summary>
    /// 设置提示文本
    /// </summary>
    /// <param name="content"></param>
    private void SetTip(string content=null)
    {
        // A null content clears the tip; any other text, even an empty string, is shown after the
        // prefix.
        if(content==null)
        {
            txt_Tip.text = "";
        }
        else
        {
            txt_Tip.text = "提示："+content;
        }
    }

}
