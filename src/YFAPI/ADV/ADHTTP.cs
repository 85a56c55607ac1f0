using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace YFAPI.ADV
{
    /// <summary>
    /// Reports ads shown and closed to the server.
    /// </summary>
    public class ADHTTP : UnitySingleton<ADHTTP>
    {
        /// <summary>
        /// advType: 1 rewarded video, 2 banner, 3 interstitial; manufacturer: the network code.
        /// </summary>
        public void AddAdvertToServer(string posId, int advType, int manufacturer, Action<bool> callBack)
        {
            Send(WebURL.AddAdvertURL, new string[] { "posid", "advtype", "manufacturer" },
                new string[] { posId, advType.ToString(), manufacturer.ToString() }, callBack);
        }

        public void CloseAdvertToServer(Action<bool> callBack)
        {
            Send(WebURL.CloseAdvertURL, new string[0], new string[0], callBack);
        }

        private void Send(string url, string[] keys, string[] values, Action<bool> callBack)
        {
            UnitySingleton<NetWork>.Instance.NetPost(url, WebURL.URLHeader,
                WebURL.GetHeaderToken(UnitySingleton<PointGameDataMgr>.Instance.UserToken), keys, values, (serverData) =>
                {
                    bool isSuccess = (int)JObject.Parse(serverData)["code"] == 200;
                    if (!isSuccess)
                    {
                        Debug.LogError("广告上报失败：" + serverData);
                    }
                    if (callBack != null)
                    {
                        callBack(isSuccess);
                    }
                });
        }
    }
}
