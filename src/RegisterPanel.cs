/*
 * Drives a registration form in the same way. Start finds the fields and buttons by path and wires
 * them. OnRegisterClick checks the input locally and then calls UserAccountMgr.RegisterToServer
 * while the wait panel is shown. On success it remembers the account, clears the form and returns
 * to the main panel, raises the login event and runs LoginCanvas.RegisterSuccess as a coroutine.
 * On failure the server's message goes to the tip.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPanel : MonoBehaviour 
{
    private InputField input_Account;           //账号
    private InputField input_Password;          //密码
    private InputField input_PasswordAgain;    //再次输入密码
    private InputField input_email;           //邮箱
    private Button btn_Register;                //注册按钮
    private Text txt_Tip;                       //提示文本
    private GameObject mainPanel;
    private GameObject registerPanel;
    private Button btn_Back;                    //返回按钮

    private void Start()
    {
        mainPanel = transform.Find("MainPanel").gameObject;

        registerPanel = transform.Find("RegisterPanel").gameObject;

        input_Account = transform.Find("RegisterPanel/Acccount/InputField").GetComponent<InputField>();
        input_Password = transform.Find("RegisterPanel/Password/InputField").GetComponent<InputField>();
        input_PasswordAgain = transform.Find("RegisterPanel/PasswordAgain/InputField").GetComponent<InputField>();
        input_email = transform.Find("RegisterPanel/Email/InputField").GetComponent<InputField>();

        btn_Register = transform.Find("RegisterPanel/Btn_RegisterSure").GetComponent<Button>();
        btn_Register.onClick.AddListener(OnRegisterClick);

        txt_Tip = transform.Find("RegisterPanel/Tip").GetComponent<Text>();
        btn_Back = transform.Find("RegisterPanel/Btn_Back").GetComponent<Button>();
        btn_Back.onClick.AddListener(OnBackClick);

    }

    private void OnBackClick()
    {
        input_Account.text = "";

        input_Password.text = "";

        input_PasswordAgain.text = "";

        input_email.text = "";

        SetTip();

        mainPanel.SetActive(true);
        registerPanel.SetActive(false);
    }

    private void OnRegisterClick()
    {
        // The email field is not checked and may be sent empty.
        if(input_Account.text=="" || input_Password.text=="" || input_PasswordAgain.text=="")
        {
            SetTip("手机号或密码不能为空!");
            return;
        }
        // The length check runs first, so IsHandset only ever sees 11-character input from this
        // method.
        if(input_Account.text.Length!=11)
        {
            SetTip("手机号格式错误，请重新输入！");
            return;
        }
        //正则表达式判断
        if(!IsHandset(input_Account.text))
        {
            SetTip("手机号格式错误，请重新输入！");
            return;
        }
        if(input_Password.text.Length<8 || input_Password.text.Length>16)
        {
            SetTip("密码格式错误，请输入8到16位密码!");
            return;
        }
        // Compared only after the length check, so a mismatch message always concerns passwords
        // already 8 to 16 characters long.
        if(input_Password.text!=input_PasswordAgain.text)
        {
            SetTip("两次密码输入不一致，请重新输入!");
            return;
        }

        // Clears any earlier error before the request.
        SetTip();

        EventCenter.Broadcast(EventType.OpenWaitPanel, true);
        // Unlike login, the password and its repeat are passed as typed, not hashed.
        UserAccountMgr.Instance.RegisterToServer(input_Account.text, 
                                                input_Password.text,
                                                input_PasswordAgain.text,
                                                input_email.text,
                                                (isSuccess,errorInfo) =>
        {
            EventCenter.Broadcast(EventType.OpenWaitPanel, false);

            if(isSuccess)
            {
                // This must stay before OnBackClick, which empties the inputs this call reads.
                UserAccountMgr.Instance.SetRemeberAccount(1, input_Account.text, input_Password.text);

                OnBackClick();

                EventCenter.Broadcast(EventType.OnLoginClick);

                // Needs a LoginCanvas component on this same GameObject; GetComponent returns null
                // otherwise and this line throws.
                StartCoroutine(GetComponent<LoginCanvas>().RegisterSuccess());
            }
            else
            {
                SetTip(errorInfo);
            }
        });

    }

    //验证手机号
    public bool IsHandset(string str_handset)

    {

        // Matches one or more 1s, then one or more of 3 to 9, then nine digits, anchored only at
        // the start. After the 11-character check this means a 1, one digit from 3 to 9 and nine
        // more digits. For example 13812345678 passes, while 12812345678 fails because 2 is
        // outside 3 to 9.
        return Regex.IsMatch(str_handset, @"^[1]+[3456789]+\d{9}");

    }



    /// <summary>
    /// 设置提示文本
    /// </summary>
    /// <param name="content"></param>
    private void SetTip(string content=null)
    {
        // Null clears the tip; any other string is shown after the prefix.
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
