using System;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// Sign-in and main menu screens through the start.
/// </summary>
public class LoginTests
{
    static string NewPhone()
    {
        // Makes an 11-digit number starting with 139. The hash is padded to ten digits, with a
        // leading '-' for negatives, and eight characters are taken from index 2, so -123 gives
        // "-0000000123" and then "00000001".
        return "139" + Guid.NewGuid().GetHashCode().ToString("D10").Substring(2, 8);
    }

    static string Register(Player player, string phone, string password, string again)
    {
        // The single 0.02 s wait is one frame, which the test relies on for the tip or the success
        // panel to appear before both are shown.
        return player.Run("type RegisterPanel/Acccount/InputField " + phone + "\ntype RegisterPanel/Password/InputField " + password
            + "\ntype RegisterPanel/PasswordAgain/InputField " + again + "\nclick Btn_RegisterSure\nwait 0.02\nshow RegisterPanel/Tip\nshow MainPanel/RegisterSuccess");
    }

    [Fact]
    public void FirstLaunchAsksForTheAgreementThenThePolicyOnce()
    {
        Player player = Harness.Launch(agreed: false);
        // Closing each panel before ticking its box only shows a toast; once both boxes are
        // ticked, PrivateCanvas has nothing left to show.
        string shown = player.Run("click Panel/User/Btn_Close\ntoggle Panel/User/Toggle on\nclick Panel/User/Btn_Close\nclick Panel/Private/Btn_Close\nshow PrivateCanvas"
            + "\ntoggle Panel/Private/Toggle on\nclick Panel/Private/Btn_Close\nshow PrivateCanvas");
        Assert.Contains("[android] UnityPlayerActivity.ShowToast(请先勾选“我已阅读用户协议并同意”)", shown);
        Assert.Contains("[android] UnityPlayerActivity.ShowToast(请先勾选“我已阅读隐私政策并同意”)", shown);
        Assert.EndsWith("PrivateCanvas\n  Panel\n    Private\n      Btn_Close\n      Toggle [off]\nPrivateCanvas\n", shown);
        // Calling Refelect ends the run, so a new player is launched on the same prefs, where the
        // accepted agreement is no longer asked for.
        player.Run("call PrivateCanvas Refelect");
        Assert.True(player.Ended);
        player = Harness.Launch(fresh: false);
        Assert.DoesNotContain("Toggle", player.Run("show PrivateCanvas\nwait 0.1"));
    }

    [Fact]
    public void DeviceSignInShowsTheWaitPanelAndARefusalClearsTheOpenId()
    {
        Assert.Contains("[scene] PointGame24_Local", Harness.Launch().Run("wait 0.1"));
        Assert.Equal(Environment.GetEnvironmentVariable("ANDROID_ID"), UserAccountMgr.GetAndroidID());
        Player player = Harness.Launch(autoLogin: false);
        // Without auto sign-in, the login button fetches the phone data, shows the wait panel and
        // then opens the local scene.
        string shown = player.Run("wait 0.1\nclick MainPanel/Btn_Login\nshow WaitCanvas\nwait 0.1");
        Assert.StartsWith("[android] Unity2AndroidAD.GetPhoneBaseData()\nWaitCanvas\n  Panel\n    wait\n[scene] PointGame24_Local", shown);
        // With a malformed device id and a stored OpenID, the relaunch's automatic sign-in is
        // refused and the stored OpenID is cleared.
        Environment.SetEnvironmentVariable("ANDROID_ID", "not a device!");
        PlayerPrefs.SetString("PointGame_OpenID", "wx_old");
        player = Harness.Launch(fresh: false);
        Assert.Contains("设备号无效", player.Run("wait 0.1"));
        Assert.Equal("", PlayerPrefs.GetString("PointGame_OpenID"));
    }

    [Fact]
    public void RegisterPanelChecksItsFieldsAndSignsInOnSuccess()
    {
        Player player = Harness.Launch(autoLogin: false);
        player.Run("click Btn_Register");
        // The checks run in order: empty fields; a 10-digit phone and an 11-digit one starting
        // 129; passwords of 4 and 17 characters against the 8 to 16 range; then mismatched
        // passwords.
        Assert.Contains("手机号或密码不能为空!", Register(player, "", "", ""));
        Assert.Contains("手机号格式错误，请重新输入！", Register(player, "1391234567", "password1", "password1"));
        Assert.Contains("手机号格式错误，请重新输入！", Register(player, "12912345678", "password1", "password1"));
        Assert.Contains("密码格式错误，请输入8到16位密码!", Register(player, "13912345678", "pass", "pass"));
        Assert.Contains("密码格式错误，请输入8到16位密码!", Register(player, "13912345678", "password123456789", "password123456789"));
        Assert.Contains("两次密码输入不一致，请重新输入!", Register(player, "13912345678", "password1", "password2"));
        string phone = NewPhone();
        string shown = Register(player, phone, "password1", "password1");
        Assert.Contains("RegisterSuccess", shown);
        Assert.Equal(phone, PlayerPrefs.GetString("LoginedAccount"));
        Assert.Contains("[scene] PointGame24_Local", player.Run("wait 0.1"));
        player = Harness.Launch(autoLogin: false);
        player.Run("click Btn_Register");
        Assert.Contains("Tip \"提示：该手机号已注册\"", Register(player, phone, "password1", "password1"));
    }

    [Fact]
    public void AccountLoginChecksItsFieldsAndOpensTheMainMenu()
    {
        Player player = Harness.Launch(autoLogin: false);
        string phone = NewPhone();
        player.Run("click Btn_Register");
        Register(player, phone, "password1", "password1");
        player = Harness.Launch(autoLogin: false);
        player.Run("click Btn_Account");
        // Each attempt types both fields, confirms, and waits 0.1 s before reading the tip.
        Func<string, string, string> login = (p, w) => player.Run("type LoginPanel/Acccount/InputField " + p + "\ntype LoginPanel/Password/InputField " + w + "\nclick Btn_LoginSure\nwait 0.1\nshow LoginPanel/Tip");
        Assert.Contains("手机号或密码不能为空!", login("", ""));
        Assert.Contains("手机号格式错误，请输入11位手机号!", login("139", "password1"));
        Assert.Contains("密码格式错误，请输入8到16位密码!", login(phone, "pass"));
        Assert.Contains("Tip \"提示：账号或密码错误\"", login(phone, "password2"));
        Assert.Contains("[scene] MainScene", login(phone, "password1"));
        // After sign-in the account is remembered, but the password is stored empty.
        Assert.Equal((1, phone, ""), (PlayerPrefs.GetInt("IsLogined"), PlayerPrefs.GetString("LoginedAccount"), PlayerPrefs.GetString("LoginedPassword")));
    }

    [Fact]
    public void WeChatAndLocalLoginsAnswerTheAndroidSide()
    {
        Player player = Harness.Launch(autoLogin: false);
        string code = Guid.NewGuid().ToString("N");
        // Callback values 0 and -1 are not codes and do not change the scene.
        Assert.DoesNotContain("[scene]", player.Run("call LoginCanvas CallbackWxLogin 0\ncall LoginCanvas CallbackWxLogin -1\nwait 0.1"));
        // A real code stores wx_ plus the code as the OpenID and asks the Android side for
        // FCMLogin.
        Assert.Contains("[android] UnityPlayerActivity.FCMLogin()", player.Run("call LoginCanvas CallbackWxLogin " + code + "\nwait 0.1"));
        Assert.Equal("wx_" + code, PlayerPrefs.GetString("PointGame_OpenID"));
        new HttpClient().PostAsync(WebURL.BaseURL + "standin/adult?id=wx_" + code, null).Wait();
        Assert.Contains("[scene] MainScene", player.Run("call LoginCanvas CallbackWxLogin " + code + "\nwait 0.1"));
        player = Harness.Launch(autoLogin: false);
        string shown = player.Run("call LoginCanvas WXUninstall\ncall LoginCanvas LocalLogin\ncall LoginCanvas SetLogin open-" + code + ",Nick\nwait 0.1");
        Assert.Contains("ShowToast(登陆失败，请先安装微信客户端。)", shown);
        Assert.Contains("[android] UnityPlayerActivity.LocalLogin()", shown);
        Assert.Contains("[scene] MainScene", shown);
    }

    [Fact]
    public void MainMenuSwitchesSoundLogsOutAndOpensTheModes()
    {
        Player player = Harness.Launch();
        string shown = player.Run("wait 0.1\nclick Btn_ReturnMain\nwait 0.1\nclick Btn_AudioSwitch\nshow Btn_AudioSwitch\nclick Btn_ReturnLogin\nclick Main/Btn_Cancel\nclick Btn_OnLine\nwait 0.1");
        Assert.Contains("Image sprite=close", shown);
        // With sound off, nothing after reaching the main menu plays audio.
        Assert.DoesNotContain("[audio]", shown.Substring(shown.IndexOf("[scene] MainScene")));
        Assert.Contains("[scene] PointGame24_OnLine", shown);
        // Turning sound back on is itself heard, and ShowPrivatePanel true opens the user
        // agreement panel.
        shown = player.Run("click MainPanel/Btn_ReturnMain\nwait 0.1\nclick Btn_AudioSwitch\nshow Btn_AudioSwitch\ncall Canvas ShowPrivatePanel true\nshow PrivateCanvas/Panel\nclick Btn_Local\nwait 0.1");
        Assert.Contains("[audio] Audio/NormalButtonClick\nBtn_AudioSwitch\n  Image sprite=open", shown);
        Assert.Contains("Panel\n  User", shown);
        Assert.Contains("[scene] PointGame24_Local", shown);
        // Confirming the logout returns to LoginScene and clears the remembered login flags and
        // account.
        shown = player.Run("click Btn_ReturnMain\nwait 0.1\nclick Btn_ReturnLogin\nshow Canvas/MainPanel/Main\nclick Main/Btn_Ok\nwait 0.2");
        Assert.Contains("Main\n  Btn_Ok\n  Btn_Cancel", shown);
        Assert.EndsWith("[scene] LoginScene\n", shown);
        Assert.Equal((0, "", 0), (PlayerPrefs.GetInt("IsLogined"), PlayerPrefs.GetString("LoginedAccount"), PlayerPrefs.GetInt("PointGame_IsLogin")));
    }

    [Fact]
    public void AnExpiredSessionReturnsToLoginWithTheNotice()
    {
        Player player = Harness.Launch();
        player.Run("wait 0.1\nclick Gate1");
        Harness.StartServer(180);
        string shown = player.Run("click Btn_GetTip\nwait 0.06\nshow LoginCanvas/MainPanel");
        Assert.Contains("[scene] LoginScene", shown);
        Assert.Contains("LoginOutTime", shown);
    }
}
