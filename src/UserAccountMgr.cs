/*
 * Holds the player's session: the server token, the remembered account in PlayerPrefs, four
 * sign-in paths and registration. Each sign-in method builds a key-sorted parameter map and calls
 * the NetWork singleton with a URL from WebURL. In the reply callback it parses JSON: code 200
 * stores the token and reports success; any other code logs, passes the body to NetWork.SetError
 * and reports the server's message. Results reach callers only through the callback, with a null
 * message on success. UserMd5 and GetAndroidID are static helpers for building request values.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class UserAccountMgr : UnitySingleton<UserAccountMgr>
{
    /// <summary>
    /// Set only by a sign-in reply with code 200; null until then, and a later failure leaves the
    /// previous value in place.
    /// </summary>
    private string userToken;
    public string Token    //对外提供的token
    {
        get{return userToken;}
    }

    public bool isLoginOutTime = false;

    public int IsLogined;
    public string LoginedAccount;
    public string LoginedPassword;

    void Start()
    {
        // When nothing was saved the defaults are 0 and empty strings.
        IsLogined = PlayerPrefs.GetInt("IsLogined", 0);
        LoginedAccount = PlayerPrefs.GetString("LoginedAccount", "");
        LoginedPassword = PlayerPrefs.GetString("LoginedPassword", "");
    }

    public void SetRemeberAccount(int isLogined, string account, string password)
    {
        IsLogined = isLogined;
        LoginedAccount = account;
        LoginedPassword = password;
        PlayerPrefs.SetInt("IsLogined", isLogined);
        PlayerPrefs.SetString("LoginedAccount", account);
        // The password is kept for this run only; the device's preferences never hold it.
        PlayerPrefs.SetString("LoginedPassword", "");
        // Save writes the preferences to disk now rather than leaving them for Unity to save
        // later.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 登录方法
    /// </summary>
    /// <param name="account">账号</param>
    /// <param name="password">密码</param>
    public void LoginToServer(string account, string password, string activate, 
                                Action<bool ,string> callBack)
    {
        //参数固定写法
        //排序后的
        Dictionary<string, string> sortDic = new Dictionary<string, string>() {
            {"userphone", account},
            {"password", password}
        }.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);

        // The password argument is already hashed by the caller. It goes into both the URL and the
        // map, while activate travels as a separate argument to NetGet. OrderBy builds the map in
        // key order, password before userphone.
        UnitySingleton<NetWork>.Instance.NetGet(WebURL.GetLoginURL(account, password), WebURL.URLHeader2, activate, sortDic, (serverData) =>
        {
            // The body must be a JSON object with a numeric code; Parse throws on anything else,
            // and then callBack is not reached.
            JObject jObject = JObject.Parse(serverData);
            if ((int)jObject["code"] == 200)
            {
                // Only data.token is kept from the reply.
                userToken = jObject["data"]["token"].ToString();

                if (callBack != null)
                {
                    callBack(true, null);
                }
            }
            else
            {
                Debug.LogError( string.Format("请求失败，错误代码{0}，错误信息：{1}", jObject["code"], jObject["message"]) );
                Debug.LogError(serverData);

                string message = jObject["message"].ToString();
                if (callBack != null)
                {
                    callBack(false, message);
                }

                // SetError runs after the callback here, so the caller's failure handling happens
                // first.
                UnitySingleton<NetWork>.Instance.SetError(serverData);
            }
        });
    }

    /// <summary>
    /// 微信授权登录到服务器
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void WXLoginToServer(string code, string openId, Action<bool, string> callBack)
    {
        // yxtype is sent with the same value on every call.
        Dictionary<string, string> paramDic = new Dictionary<string, string>()
        {
            {"code", code},
            {"yxtype", "2"}
        };

        // An empty openId leaves the key out of the map rather than sending an empty value.
        if(openId!="")
        {
            paramDic.Add("openid",openId);
        }
        Dictionary<string, string> sortDic = paramDic.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetGet(WebURL.GetUserDataWithCodeURL(code,openId), null, null, sortDic, (serverData) =>
        {
            JObject jObject = JObject.Parse(serverData);
            if ((int)jObject["code"] == 200)
            {
                userToken = jObject["data"]["token"].ToString();
                string openid = jObject["data"]["openid"].ToString();
                // The openid from the reply replaces any stored one; no explicit Save follows, so
                // it is written whenever preferences are next saved.
                PlayerPrefs.SetString("PointGame_OpenID",openid);

                if (callBack != null)
                {
                    callBack(true, null);
                }
            }
            else
            {
                Debug.LogError( string.Format("请求失败，错误代码{0}，错误信息：{1}", jObject["code"], jObject["message"]) );
                Debug.LogError(serverData);

                string message = jObject["message"].ToString();
                if (callBack != null)
                {
                    callBack(false, message);
                }

                UnitySingleton<NetWork>.Instance.SetError(serverData);
            }
        });
    }

    /// <summary>
    /// 自动登录
    /// </summary>
    /// <param name="callBack"></param>
    public void SelfLoginToServer(string androidID, Action<bool, string> callBack)
    {
        // Only the device ID is sent; the reply is handled the same way as in LoginToServer.
        Dictionary<string, string> paramDic = new Dictionary<string, string>()
        {
            {"androidid", androidID},
        };

        Dictionary<string, string> sortDic = paramDic.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetGet(WebURL.GetSelfToServer(androidID), null, null, sortDic, (serverData) =>
        {
            JObject jObject = JObject.Parse(serverData);
            if ((int)jObject["code"] == 200)
            {
                userToken = jObject["data"]["token"].ToString();

                if (callBack != null)
                {
                    callBack(true, null);
                }
            }
            else
            {
                Debug.LogError( string.Format("请求失败，错误代码{0}，错误信息：{1}", jObject["code"], jObject["message"]) );
                Debug.LogError(serverData);

                string message = jObject["message"].ToString();
                if (callBack != null)
                {
                    callBack(false, message);
                }

                UnitySingleton<NetWork>.Instance.SetError(serverData);
            }
        });
    }

    /// <summary>
    /// 本地登录
    /// </summary>
    /// <param name="callBack"></param>
    public void LocalLoginToServer(string mac,string androidID, Action<bool, string> callBack)
    {
        // The map is empty; mac and androidID reach the server only through the URL built by
        // WebURL.
        Dictionary<string, string> sortDic = new Dictionary<string, string>().OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        UnitySingleton<NetWork>.Instance.NetGet(WebURL.GetLocalLoginURL(mac,androidID), null, null, sortDic, (serverData) =>
        {
            JObject jObject = JObject.Parse(serverData);
            if ((int)jObject["code"] == 200)
            {
                userToken = jObject["data"]["token"].ToString();
                if (callBack != null)
                {
                    callBack(true, null);
                }
            }
            else
            {
                Debug.LogError( string.Format("请求失败，错误代码{0}，错误信息：{1}", jObject["code"], jObject["message"]) );
                Debug.LogError(serverData);

                string message = jObject["message"].ToString();
                if (callBack != null)
                {
                    callBack(false, message);
                }

                UnitySingleton<NetWork>.Instance.SetError(serverData);
            }
        });
    }

    /// <summary>
    /// 注册方法
    /// </summary>
    /// <param name="account">账号</param>
    /// <param name="password">密码</param>
    public void RegisterToServer(string account, string password, string passwordAgain,string email, Action<bool, string> callBack)
    {
        //参数固定写法
        //排序后的
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>()
        {
            {"userphone", account},
            {"password", password},
            {"affirmpassword", passwordAgain},
            { "email",email}
        };
        // Sorted order is affirmpassword, email, password, userphone. The two arrays passed next
        // keep the declared order, with names and values at matching positions.
        Dictionary<string, string> sortDic = keyValuePairs.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);

        UnitySingleton<NetWork>.Instance.NetPost(WebURL.RegisterURL, null, null, new string[] { "userphone","password","affirmpassword","email" }, new string[] { account, password, passwordAgain, email }, sortDic, (serverData) =>
        {
            JObject jObject = JObject.Parse(serverData);
            if ((int)jObject["code"] == 200)
            {
                // A successful registration only logs the body; no token is stored, so Token keeps
                // its previous value.
                Debug.Log(serverData);

                if (callBack != null)
                {
                    callBack(true, null);
                }
            }
            else
            {
                Debug.LogError( string.Format("请求失败，错误代码{0}，错误信息：{1}", jObject["code"], jObject["message"]) );
                Debug.LogError(serverData);
                // Here SetError runs before the callback, the reverse of the sign-in methods.
                UnitySingleton<NetWork>.Instance.SetError(serverData);

                string message = jObject["message"].ToString();
                if (callBack != null)
                {
                    callBack(false, message);
                }
            }
        });
    }

    /// <summary>
    /// Returns 32 uppercase hex characters, two per byte of the 16-byte MD5 of the string's UTF-8
    /// bytes; for example a byte 0x0A appends "0A".
    /// </summary>
    public static string UserMd5(string str)
    {
        StringBuilder hex = new StringBuilder();
        MD5 md5 = MD5.Create();//实例化一个md5对像 
                               // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　 
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
        for (int i = 0; i < hash.Length; i++)
        {
           
                // 将得到的字节使用十六进制格式，X2 格式后的字符是大写字符 
                hex.Append(hash[i].ToString("X2"));
          
        }
        return hex.ToString();
    }
    ///获取设备码
    public static string GetAndroidID()
    {
        string AndroidID = "";
        if (string.IsNullOrEmpty(AndroidID))
        {
            // The result is "none" unless the Android call returns a non-empty ID; any exception
            // from the Java calls is swallowed and leaves "none".
            AndroidID = "none";

            try
            {
                // The nested using blocks release the Java references, innermost first, once the
                // ID has been read.
                using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
                using (AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver"))
                using (AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure"))
                {
                    // Reads the android_id value from Settings.Secure through the current
                    // activity's content resolver.
                    AndroidID = secure.CallStatic<string>("getString", contentResolver, "android_id");
                    if (string.IsNullOrEmpty(AndroidID))
                    {
                        AndroidID = "none";
                    }
                }
            }
            catch (Exception)
            {
            }

            return AndroidID;
        }

        return AndroidID;
    }
}
