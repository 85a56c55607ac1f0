using System;

/// <summary>
/// The game server's addresses. BaseURL is a setting: the player takes it from GAME_SERVER.
/// </summary>
public static class WebURL
{
    public static string BaseURL = "http://127.0.0.1:5080/";

    /// <summary>
    /// Header that carries the user's token.
    /// </summary>
    public const string URLHeader = "token";

    /// <summary>
    /// Header that carries the account login's activation code.
    /// </summary>
    public const string URLHeader2 = "activate";

    public static string GetHeaderToken(string token)
    {
        return "Bearer " + token;
    }

    private static string Escape(string value)
    {
        return Uri.EscapeDataString(value ?? "");
    }

    public static string RegisterURL
    {
        get { return BaseURL + "user/register"; }
    }

    public static string GetLoginURL(string account, string password)
    {
        return BaseURL + "user/login?userphone=" + Escape(account) + "&password=" + Escape(password);
    }

    /// <summary>
    /// WeChat login with the code from the WeChat app; the openid only when one is known.
    /// </summary>
    public static string GetUserDataWithCodeURL(string code, string openId)
    {
        string url = BaseURL + "user/wxlogin?code=" + Escape(code) + "&yxtype=2";
        if (openId != "")
        {
            url += "&openid=" + Escape(openId);
        }
        return url;
    }

    public static string GetSelfToServer(string androidID)
    {
        return BaseURL + "user/devicelogin?androidid=" + Escape(androidID);
    }

    /// <summary>
    /// The ids go in the path: the local login signs no parameters.
    /// </summary>
    public static string GetLocalLoginURL(string mac, string androidID)
    {
        return BaseURL + "user/locallogin/" + Escape(mac) + "/" + Escape(androidID);
    }

    public static string UserInfoURL
    {
        get { return BaseURL + "user/info"; }
    }

    public static string UseTipURL
    {
        get { return BaseURL + "user/usetip"; }
    }

    public static string WatchAdvURL
    {
        get { return BaseURL + "user/watchadv"; }
    }

    public static string PassGateURL
    {
        get { return BaseURL + "user/passgate"; }
    }

    public static string AddWinURL
    {
        get { return BaseURL + "user/addwin"; }
    }

    public static string IsAdultURL
    {
        get { return BaseURL + "user/adult"; }
    }

    public static string WinRankURL
    {
        get { return BaseURL + "rank/win"; }
    }

    public static string PassRankURL
    {
        get { return BaseURL + "rank/pass"; }
    }

    public static string MatchReqURL
    {
        get { return BaseURL + "fight/match"; }
    }

    public static string CancelMatchReqURL
    {
        get { return BaseURL + "fight/cancel"; }
    }

    public static string SendFightDataURL
    {
        get { return BaseURL + "fight/send"; }
    }

    public static string GetFightDataURL(string roomcode, int difficulty)
    {
        return BaseURL + "fight/get?roomcode=" + Escape(roomcode) + "&difficulty=" + difficulty;
    }

    public static string AddAdvertURL
    {
        get { return BaseURL + "adv/add"; }
    }

    public static string CloseAdvertURL
    {
        get { return BaseURL + "adv/close"; }
    }
}
