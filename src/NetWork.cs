/*
 * Sends requests through UnityWebRequest in coroutines run on this singleton. NetGet and both
 * NetPost overloads build a request and pass it to Send, which sets the optional header and the
 * sign header, waits, and then gives the body text to the callback unless the connection failed.
 * NetGetTexture does the same for images through GetTexture. Callbacks run later, when the
 * coroutine resumes, never inside the calling method. SetError pulls "message" from a JSON body
 * and shows it as an Android toast.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends the game's requests. Each carries a sign header, the MD5 of its sorted parameters as
/// k=v&amp;k=v, and the given header when there is one; the answer's body goes to the callback.
/// </summary>
public class NetWork : UnitySingleton<NetWork>
{
    /// <summary>
    /// sortDic is only signed, never sent, so any query must already be in the URL.
    /// </summary>
    public void NetGet(string url, string header, string token, Dictionary<string, string> sortDic, Action<string> callBack)
    {
        StartCoroutine(Send(UnityWebRequest.Get(url), header, token, sortDic, callBack));
    }

    public void NetPost(string url, string header, string token, string[] keys, string[] values, Dictionary<string, string> sortDic, Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        // Keys and values are paired by index, so values must be at least as long as keys.
        for (int i = 0; i < keys.Length; i++)
        {
            form.AddField(keys[i], values[i]);
        }
        StartCoroutine(Send(UnityWebRequest.Post(url, form), header, token, sortDic, callBack));
    }

    /// <summary>
    /// NetPost with the sign computed from the posted fields themselves.
    /// </summary>
    public void NetPost(string url, string header, string token, string[] keys, string[] values, Action<string> callBack)
    {
        // Zip stops at the shorter array, and ToDictionary throws on a duplicate key. Keys
        // {"zjindex", "gateindex"} are ordered to gateindex first.
        Dictionary<string, string> sortDic = keys.Zip(values, (k, v) => new KeyValuePair<string, string>(k, v))
            .OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);
        NetPost(url, header, token, keys, values, sortDic, callBack);
    }

    public void NetGetTexture(string url, Action<Texture2D> callBack)
    {
        StartCoroutine(GetTexture(url, callBack));
    }

    private IEnumerator Send(UnityWebRequest request, string header, string token, Dictionary<string, string> sortDic, Action<string> callBack)
    {
        // The request is disposed after the callback or the error log.
        using (request)
        {
            if (header != null)
            {
                request.SetRequestHeader(header, token);
            }
            // Pairs are joined without escaping, so {a: 1, b: 2} is signed as "a=1&b=2".
            request.SetRequestHeader("sign", UserAccountMgr.UserMd5(string.Join("&", sortDic.Select(p => p.Key + "=" + p.Value))));
            yield return request.SendWebRequest();
            // Only connection errors are dropped. HTTP error codes still pass their body to the
            // callback, which PointGameDataMgr reads for 403 and other codes.
            if (request.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.LogError("网络请求失败：" + request.url + " " + request.error);
            }
            else
            {
                callBack(request.downloadHandler.text);
            }
        }
    }

    private IEnumerator GetTexture(string url, Action<Texture2D> callBack)
    {
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(url))
        {
            yield return request.SendWebRequest();
            // The callback runs only on success; any other result is logged and the callback is
            // never called.
            if (request.result == UnityWebRequest.Result.Success)
            {
                callBack(DownloadHandlerTexture.GetContent(request));
            }
            else
            {
                Debug.LogError("图片下载失败：" + url + " " + request.error);
            }
        }
    }

    /// <summary>
    /// Shows the server's message for a refused request.
    /// </summary>
    public void SetError(string serverData)
    {
        // The body must be JSON; a missing "message" field throws when ToString is called on it.
        JObject jObject = JObject.Parse(serverData);
        AndroidMgr.ShowAndroidMessage(jObject["message"].ToString());
    }
}
