/*
 * Routes the game's ad requests to one of several ad networks, whose components must sit on this
 * same GameObject. Start fetches those components, sizes one rotation counter per advRates entry,
 * then runs a 4.5 s logo timer and, 1.2 s later, a splash load. Each Load method starts loads on
 * every network whose weight is above 0, and the matching Show method picks one of those networks
 * by weighted rotation and calls it, so a Load should come before its Show. Callers learn of the
 * splash ending and of an earned reward through two multicast Action delegates. When isAdOff is
 * true, Start and every public method return at once.
 */
using Beldetix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using YFAPI.ADV.ChangShangJia;
using YFAPI.ADV.KuaiShou;
using YFAPI.ADV.Sigmob;
using YFAPI.ADV.YouLiangHui;
namespace YFAPI.ADV
{
    public class YFAdvMgr : UnitySingleton<YFAdvMgr>
    {
        /// <summary>
        /// When true, Start skips all setup, and every public method, LoadSplashAd and
        /// OnApplicationPause return without doing anything.
        /// </summary>
        private bool isAdOff;
        /// <summary>
        /// One entry per ad type, found by advType. Its advItems give each network a weight in
        /// playCount, and sum is the value the rotation counters wrap at. When sum equals the
        /// weights' total, each network gets exactly its weight in turns per cycle.
        /// </summary>
        public List<AdvRate> advRates = new List<AdvRate>();
        public string RewardUUID = "";
        public GameObject AwakeLogo;
        /// <summary>
        /// CloseAwakeLogo reads this when its timer ends: while it is false, the timer ends the
        /// splash phase itself through SplashAdOver.
        /// </summary>
        public bool isSplashAdShow;
        /// <summary>
        /// Kept so SplashAdOver can stop the logo timer before it fires.
        /// </summary>
        Coroutine awakeCor;//启动图协程
        /// <summary>
        /// One counter per advRates entry, at the same index, used by the reward, interstitial and
        /// banner Show methods. It lives only in memory, so each launch starts again at 0, unlike
        /// the splash counter kept in PlayerPrefs.
        /// </summary>
        int[] playCount;//用于计算播放顺序
        /// <summary>
        /// Multicast handlers added through AddRewardCloseCallBack and run by either CallReward
        /// overload.
        /// </summary>
        Action rewardCallBack;
        /// <summary>
        /// Multicast handlers added through AddSplashOverCallBack and run by SplashAdOver.
        /// </summary>
        Action splashCallBack;
        /// <summary>
        /// Linear search that returns the index of the first advRates entry of the given type, or
        /// -1 when no entry has it. Callers use the same index for both advRates and playCount.
        /// </summary>
        int GetAdvRateListIndex(AdvType type)
        {
            for (int i = 0; i < advRates.Count; i++)
            {
                if (advRates[i].advType == type)
                {
                    return i;
                }
            }
            return -1;
        }
        Example csjExample;
        UnionExample unionExample;
        SplashExample ylh_SplashAd;
        RewardVideo ylh_RewardAd;
        BannerExample ylh_BannerAd;
        Intersititial ylh_IntersititialAd;
        SigmobAdMgr sigmob;
        AndroidJavaObject _ajc;
        void Awake()
        {
            base.Awake();
        }
        void InitSDK()
        {
            // GetComponent looks only on this GameObject, so a network component placed elsewhere
            // leaves its field null.
            csjExample = GetComponent<Example>();
            unionExample = GetComponent<UnionExample>();
            ylh_SplashAd = GetComponent<SplashExample>();
            ylh_RewardAd = GetComponent<RewardVideo>();
            ylh_BannerAd = GetComponent<BannerExample>();
            ylh_IntersititialAd = GetComponent<Intersititial>();
            sigmob = GetComponent<SigmobAdMgr>();
            // The Android bridge for BaiDu and KuaiShou, the same class LoginCanvas reaches.
            _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");
        }
        // Start is called before the first frame update
        void Start()
        {
            if (isAdOff)
                return;
            // Components are fetched first because the splash coroutine and every Load and Show
            // method call into them.
            InitSDK();
            // Sized from advRates as it stands at Start, so entries added to advRates later have
            // no counter.
            playCount = new int[advRates.Count];
            // The handle is stored so SplashAdOver can cancel this timer.
            awakeCor = StartCoroutine(CloseAwakeLogo());
            StartCoroutine(LoadSplash());
        }

        /// <summary>
        /// Waits 1.2 s after Start, then picks and loads the splash network.
        /// </summary>
        IEnumerator LoadSplash()
        {
            //等待横幅展示完成回来再加载 ， 容易误个开展实际点击
            yield return new WaitForSeconds(1.2f);
            LoadSplashAd();

        }

        /// <summary>
        /// Shows AwakeLogo at once. After 4.5 s it ends the splash phase unless a splash ad has
        /// been marked shown, and SplashAdOver then hides the logo and runs the splash handlers.
        /// </summary>
        IEnumerator CloseAwakeLogo()
        {
            if (AwakeLogo != null)
            {
                AwakeLogo.SetActive(true);
            }
            yield return new WaitForSeconds(4.5f);
            if (!isSplashAdShow)
            {
                SplashAdOver();
            }
        }
        #region splash
        /// <summary>
        /// Picks the splash network by weighted rotation. Each advItem owns playCount consecutive
        /// counter values. For example, weights 2 and 1 with sum 3 give counter values 0 and 1 to
        /// the first network and 2 to the second, then the counter wraps to 0. A counter saved at or
        /// above the total of the weights, before the weights were lowered, starts again at 0.
        /// </summary>
        void LoadSplashAd()
        {
            if (isAdOff)
                return;
            //当前启动图渠道
            int index = GetAdvRateListIndex(AdvType.Splash);
            int weightSum = 0;
            int splashPlayCount = PlayerPrefs.GetInt("SPLASH_PLAY_COUNT", 0);// 启动图播放的次数 （需要用本地判断，因为退出重载后播放次数一直是从0开始）
            if (splashPlayCount >= advRates[index].sum)
            {
                splashPlayCount = 0;
            }
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                weightSum += advRates[index].advItems[i].playCount;
                if (splashPlayCount < weightSum)
                {
                    // The advanced counter is saved before the network is called, so the next
                    // launch moves on to the next turn even if this load fails or the app quits
                    // during it.
                    splashPlayCount = (splashPlayCount + 1) % advRates[index].sum;
                    PlayerPrefs.SetInt("SPLASH_PLAY_COUNT", splashPlayCount);
                    PlayerPrefs.Save();
                    // Only these two networks can load a splash; an item with another network
                    // still uses up its turn and loads nothing.
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadSplashAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_SplashAd.LoadSplash();
                            break;
                    }
                    break;
                }
            }

        }
        /// <summary>
        /// 需要在启动图出现点击关闭的时候调用，外部请通过添加回调来执行某些操作
        /// </summary>
        public void SplashAdOver()
        {
            if (isAdOff)
                return;
            // Stopping the timer keeps it from calling SplashAdOver again after an earlier call
            // from elsewhere.
            if (awakeCor != null)
            {
                StopCoroutine(awakeCor);
            }
            if (AwakeLogo != null)
            {
                AwakeLogo.SetActive(false);
            }
            // Handlers stay subscribed after running, so a later call runs them again.
            if (splashCallBack != null)
            {
                splashCallBack();
            }
        }
        public void AddSplashOverCallBack(Action action)
        {
            if (isAdOff)
                return;
            splashCallBack += action;
        }
        public void RemoveSplashOverCallBack(Action action)
        {
            if (isAdOff)
                return;
            splashCallBack -= action;
        }
        /// <summary>
        /// Logs an initialisation result with its success flag and message.
        /// </summary>
        static void callbackmethod(bool success, string message)
        {
            Debug.Log("`````````````````初始化``````" + success.ToString() + "-----" + message);
        }
        #endregion
        #region 激励视频
        /// <summary>
        /// 具体的广告联盟的方法比较
        /// </summary>
        public void LoadExpressRewardAd()
        {
            if (isAdOff)
                return;
            var index = GetAdvRateListIndex(AdvType.RewardVideo);
            // Starts a load on every network with a weight above 0, not only the one the next show
            // picks, so whichever network the rotation chooses already has a load under way. BaiDu
            // and KuaiShou go through the Android bridge with their position ids.
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressRewardAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_RewardAd.LoadRewardVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.LoadRewardVeido();
                            break;
                        case AdvManufacturer.BaiDu:
                            _ajc.Call("LoadBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                            break;
                        case AdvManufacturer.KuaiShou:
                            _ajc.Call("LoadKsRewardAd", YFAdvID.kuaishou_rewardVideoPosId);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Picks the network the same way LoadSplashAd does, but with the in-memory counter for the
        /// reward entry. With weights 2 and 1 and sum 3, the first three calls go to the first, the
        /// first and then the second network, as the counter steps from 0 to 1, 1 to 2 and 2 to 0.
        /// An item of weight 0 never raises weightSum, so it is never picked.
        /// </summary>
        public void ShowExpressRewardAd()
        {
            if (isAdOff)
                return;
            int index = GetAdvRateListIndex(AdvType.RewardVideo);
            int weightSum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                weightSum += advRates[index].advItems[i].playCount;
                if (playCount[index] < weightSum)
                {
                    // The counter advances before the report and the show, so a show that fails
                    // still uses up that network's turn.
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            // The impression is reported before the ad is shown. The show runs in
                            // the callback whatever isSuccess is, so the ad still appears after a
                            // failed report but waits for the reply.
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.csj_rewardVideoPosId, 1, (int)AdvManufacturer.ChangShangJia, (isSuccess) => {
                                csjExample.ShowExpressRewardAd();
                            });
                            break;
                        case AdvManufacturer.YouLiangHui:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_rewardVideoPosId, 1, (int)AdvManufacturer.YouLiangHui, (isSuccess) => {
                                ylh_RewardAd.ShowRewardVideoAd();
                            });
                            break;
                        case AdvManufacturer.Sigmob:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.sigmob_rewardVideoPosId, 1, (int)AdvManufacturer.Sigmob, (isSuccess) => {
                                sigmob.ShowRewardAd();
                            });
                            break;
                        case AdvManufacturer.BaiDu:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.baidu_rewardVideoPosId, 1, (int)AdvManufacturer.BaiDu, (isSuccess) => {
                                _ajc.Call("ShowBaiDuReward", YFAdvID.baidu_rewardVideoPosId);
                            });
                            break;
                        case AdvManufacturer.KuaiShou:
                            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.kuaishou_rewardVideoPosId.ToString(), 1, (int)AdvManufacturer.KuaiShou, (isSuccess) => {
                                _ajc.Call("ShowKuaiShouRewardAdv", YFAdvID.kuaishou_rewardVideoPosId);
                            });
                            break;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// 在激励视频观看结束后是否成功，通知外部的监听结果
        /// </summary>
        public void AddRewardCloseCallBack(Action action)
        {
            if (isAdOff)
                return;
            rewardCallBack += action;
        }
        public void RemoveRewardCloseCallBack(Action action)
        {
            if (isAdOff)
                return;
            rewardCallBack -= action;
        }
        /// <summary>
        /// 广告计数，有的广告方需要在成功播放到最后一帧的时候，根据情况计数
        /// </summary>
        public void CallReward()
        {
            if (isAdOff)
                return;
            // Runs every handler added through AddRewardCloseCallBack; with none added it does
            // nothing.
            if (rewardCallBack != null)
            {
                rewardCallBack();
            }
        }
        /// <summary>
        /// The code argument is not read; this does the same as CallReward().
        /// </summary>
        public void CallReward(string code)
        {
            if (isAdOff)
                return;
            if (rewardCallBack != null)
            {
                rewardCallBack();
            }
        }
        /// <summary>
        /// content is not read; the close is reported with a null callback.
        /// </summary>
        public void CloseAdToServer(string content = "")
        {
            if (isAdOff)
                return;
            UnitySingleton<ADHTTP>.Instance.CloseAdvertToServer(null);
        }
        /// <summary>
        /// content holds two comma-separated integers: an ad type code, then an AdvManufacturer
        /// value. For example, with 3 and the KuaiShou value, the KuaiShou interstitial id is
        /// reported with type 3.
        /// </summary>
        public void AddFullAdToServer(string content)
        {
            if (isAdOff)
                return;
            // A string with fewer than two parts, or with parts that are not integers, makes the
            // parsing below throw, and nothing is reported.
            string[] data = content.Split(',');
            string intersititialId = "";
            // Only BaiDu and KuaiShou have an interstitial id here; any other network is reported
            // with an empty id.
            if (int.Parse(data[1]) == (int)AdvManufacturer.BaiDu)
            {
                intersititialId = YFAdvID.baidu_intersititialVideoPosId;
            }
            else if (int.Parse(data[1]) == (int)AdvManufacturer.KuaiShou)
            {
                intersititialId = YFAdvID.kuaishou_intersititialVideoPosId.ToString();
            }
            // data[0] becomes the type code and data[1] the manufacturer; no callback is passed.
            UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(intersititialId, int.Parse(data[0]), int.Parse(data[1]), null);
            
        }
        #endregion
        #region 插屏视频
        public void LoadExpressFullScreenVideoAd()
        {
            if (isAdOff)
                return;
            int index = GetAdvRateListIndex(AdvType.Intersititial);
            // Like the reward load, this starts a load on every network with a weight above 0.
            // KuaiShou gets no load step here and is shown straight through the bridge.
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.KuaiShou:
                            break;
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressFullScreenVideoAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            ylh_IntersititialAd.LoadVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.LoadIntersititialAd();
                            break;
                        case AdvManufacturer.BaiDu:
                            _ajc.Call("LoadBaiDuIntersititialAd", YFAdvID.baidu_intersititialVideoPosId);
                            break;

                    }
                }
            }
        }
        public void ShowExpressFullScreenVideoAd()
        {
            if (isAdOff)
                return;
            // Rotates over the interstitial entry with its own in-memory counter, as
            // ShowExpressRewardAd does, but reports nothing before showing. Here only the
            // YouLiangHui video interstitial reports, from its listener's OnAdShown.
            int index = GetAdvRateListIndex(AdvType.Intersititial);
            int weightSum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                weightSum += advRates[index].advItems[i].playCount;
                if (playCount[index] < weightSum)
                {
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.ShowExpressFullScreenVideoAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            // When that ad has not finished loading, this starts a reload and
                            // shows nothing, yet the turn is already used up.
                            ylh_IntersititialAd.ShowVideoAd();
                            break;
                        case AdvManufacturer.Sigmob:
                            sigmob.ShowIntersititialAd();
                            break;
                        case AdvManufacturer.BaiDu:
                            // BaiDu's show call takes no position id, unlike its load call.
                            _ajc.Call("ShowBaiDuIntersititialAd");
                            break;
                        case AdvManufacturer.KuaiShou:
                            _ajc.Call("ShowKuaiShouInterstitialAd", YFAdvID.kuaishou_intersititialVideoPosId);
                            break;
                    }
                    break;
                }
            }

        }
        #endregion
        #region 横幅广告
        public void LoadExpressBannerAd()
        {
            if (isAdOff)
                return;
            int index = GetAdvRateListIndex(AdvType.Banner);
            // Only ChangShangJia has a banner load step; YouLiangHui loads and shows its banner in
            // one call from ShowExpressBannerAd.
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                if (advRates[index].advItems[i].playCount > 0)
                {
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.LoadExpressBannerAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            break;

                    }
                }
            }
        }
        public void ShowExpressBannerAd()
        {
            if (isAdOff)
                return;
            // Same weighted rotation on the banner entry's counter; each call shows one banner
            // from the picked network.
            int index = GetAdvRateListIndex(AdvType.Banner);
            int weightSum = 0;
            for (int i = 0; i < advRates[index].advItems.Length; i++)
            {
                weightSum += advRates[index].advItems[i].playCount;
                if (playCount[index] < weightSum)
                {
                    playCount[index] = (playCount[index] + 1) % advRates[index].sum;
                    switch (advRates[index].advItems[i].advManufacturer)
                    {
                        case AdvManufacturer.ChangShangJia:
                            csjExample.ShowExpressBannerAd();
                            break;
                        case AdvManufacturer.YouLiangHui:
                            // LoadAndShowBanner closes any earlier YouLiangHui banner before
                            // creating a new one.
                            ylh_BannerAd.LoadAndShowBanner();
                            break;

                    }
                    break;
                }
            }
        }
        public void CloseBannerAd()
        {
            if (isAdOff)
                return;
            // Both networks are closed whichever one showed; BannerExample returns at once when it
            // has no banner yet.
            csjExample.CloseBanner();
            ylh_BannerAd.CloseBannerAdView();
        }
        #endregion
        public void ClearAd()
        {
            if (isAdOff)
                return;
            // Only the ChangShangJia component is disposed here.
            csjExample.DisposeAds();
        }

        void OnApplicationPause(bool pause)
        {
            if (isAdOff)
                return;
            if (pause)//暂停时清理内存
            {
                // A full garbage collection is forced each time the app is paused, and with debug
                // mode on an Android message confirms it.
                GC.Collect();
                if (YFAdvID.isDebugMode)
                {
                    AndroidMgr.ShowAndroidMessage("清理内存");
                }
            }
        }
    }
}
