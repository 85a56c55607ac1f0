/*
 * Loads and shows three kinds of YouLiangHui interstitial, each with its own ad object, ready flag
 * and listener carrying the kind's index. A load replaces the kind's ad object and clears its
 * flag. The listener sets the flag on OnAdLoaded only if its ad is still the current one, and
 * reloads the kind when the ad closes. A show goes ahead only for a ready ad and otherwise reloads
 * that kind. Listeners reach the fields through the static Instance set in Awake, so that Awake
 * must run before any callback.
 */
using Tencent.GDT;
using ToastPlugin;
using UnityEngine;

namespace YFAPI.ADV.YouLiangHui
{
    public class Intersititial : MonoBehaviour
    {
        /// <summary>
        /// 无视频的插屏广告
        /// </summary>
        private UnifiedInterstitialAd noVideoAd;

        /// <summary>
        /// 视频插屏广告
        /// </summary>
        private UnifiedInterstitialAd videoAd;

        /// <summary>
        /// 全屏视频插屏广告
        /// </summary>
        private UnifiedInterstitialAd fullScreenVideoAd;

        /// <summary>
        /// 广告是否已加载: one flag a kind, indexed as the listeners are (0 no-video, 1 video, 2
        /// full-screen).
        /// </summary>
        private static bool[] isLoaded = new bool[3];

        /// <summary>
        /// 单例实例
        /// </summary>
        public static Intersititial Instance;

        void Awake()
        {
            // Set on every Awake, so the last component to wake is the one the listeners reach.
            Instance = this;
        }

        /// <summary>
        /// 加载无视频插屏广告
        /// </summary>
        public void LoadNoVideoAd()
        {
            // A load clears its kind's flag, and OnAdLoaded from this ad sets it.
            isLoaded[0] = false;
            // This kind takes its position id from Constants, the other two from YFAdvID.
            noVideoAd = new UnifiedInterstitialAd(Constants.intersititialNoVideoPosId);
            // The listener is given this exact ad so its OnAdLoaded can tell it apart from a later
            // replacement.
            noVideoAd.SetListener(new UnifiedInterstitialAdListener(0, noVideoAd));
            noVideoAd.LoadAd();
        }

        /// <summary>
        /// 展示无视频插屏广告
        /// </summary>
        public void ShowNoVideoAd()
        {
            // Shown with Show rather than ShowFullScreenAd, since it was loaded with LoadAd.
            InnerShowAd(noVideoAd, false, 0);
        }

        /// <summary>
        /// 加载视频插屏广告
        /// </summary>
        public void LoadVideoAd()
        {
            isLoaded[1] = false;
            videoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialVideoPosId);
            videoAd.SetListener(new UnifiedInterstitialAdListener(1, videoAd));
            videoAd.LoadAd();
        }

        /// <summary>
        /// 展示视频插屏广告
        /// </summary>
        public void ShowVideoAd()
        {
            // This is the kind YFAdvMgr loads and shows for YouLiangHui interstitials.
            InnerShowAd(videoAd, false, 1);
        }

        /// <summary>
        /// 加载全屏视频插屏广告
        /// </summary>
        public void LoadFullScreenVideoAd()
        {
            isLoaded[2] = false;
            fullScreenVideoAd = new UnifiedInterstitialAd(YFAdvID.ylh_intersititialFullScreenVideoPosId);
            fullScreenVideoAd.SetListener(new UnifiedInterstitialAdListener(2, fullScreenVideoAd));
            // Only this kind sets sound on explicitly before loading.
            fullScreenVideoAd.SetVideoMuted(false);
            // Loaded with LoadFullScreenAd, so ShowFullScreenVideoAd passes true to show it with
            // ShowFullScreenAd.
            fullScreenVideoAd.LoadFullScreenAd();
        }

        /// <summary>
        /// 展示全屏视频插屏广告
        /// </summary>
        public void ShowFullScreenVideoAd()
        {
            InnerShowAd(fullScreenVideoAd, true, 2);
        }

        /// <summary>
        /// 展示逻辑
        /// </summary>
        /// <param name="ad">广告</param>
        /// <param name="isFullScreen">是否全屏类型广告</param>
        /// <param name="index">the kind, as the listeners number them</param>
        private void InnerShowAd(UnifiedInterstitialAd ad, bool isFullScreen, int index)
        {
            // When the ad is not ready, this starts a new load of its kind and returns without
            // showing. The caller has to show again after OnAdLoaded has fired.
            if (ad == null || !isLoaded[index])
            {
                string logStr = "请先加载广告";
                // 重新加载当前广告
                LoadAd(index);
                // The load above has just cleared the flag, so this is true unless OnAdLoaded ran
                // before LoadAd returned.
                if (!isLoaded[index])
                {
                    logStr = "等待广告加载完成";
                }
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                return;
            }
            // The ad's ecpm and ecpm level are logged before each show.
            Debug.unityLogger.Log(Constants.tagForLog, "ecpm=" + ad.GetECPM());
            Debug.unityLogger.Log(Constants.tagForLog, "ecpm level=" + ad.GetECPMLevel());
            // isFullScreen must match how the ad was loaded: LoadFullScreenAd pairs with
            // ShowFullScreenAd, and LoadAd with Show.
            if (isFullScreen)
            {
                //以全屏方式展示广告
                ad.ShowFullScreenAd();
            }
            else
            {
                ad.Show();
            }
        }

        /// <summary>
        /// Loads the kind at index: 0 no-video, 1 video, 2 full-screen. Any other index loads
        /// nothing.
        /// </summary>
        private void LoadAd(int index)
        {
            switch (index)
            {
                case 0:
                    LoadNoVideoAd();
                    break;
                case 1:
                    LoadVideoAd();
                    break;
                case 2:
                    LoadFullScreenVideoAd();
                    break;
            }
        }

        private class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
        {

            /// <summary>
            /// Either 0, 1 or 2. It selects both the flag in isLoaded and the ad object that
            /// OnAdLoaded compares against.
            /// </summary>
            int index;
            /// <summary>
            /// The ad this listener was set on. A load that a newer ad of its kind has replaced
            /// marks nothing ready.
            /// </summary>
            UnifiedInterstitialAd ad;
            public UnifiedInterstitialAdListener(int i, UnifiedInterstitialAd ad)
            {
                index = i;
                this.ad = ad;
            }

            public void OnAdLoaded()
            {
                // Index 0 compares with noVideoAd, 1 with videoAd, and any other value with
                // fullScreenVideoAd.
                if (ad == (index == 0 ? Instance.noVideoAd : index == 1 ? Instance.videoAd : Instance.fullScreenVideoAd))
                {
                    isLoaded[index] = true;
                }
                string logStr = "OnAdLoaded";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnError(AdError error)
            {
                // An error leaves the flag false, so the next show of this kind starts a new load.
                string logStr = "OnError" + error.GetErrorMsg();
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdShown()
            {
                string logStr = "OnAdShown";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                // Only the video interstitial reports its showing, with 3 as the interstitial type
                // code.
                if(index==1)
                {
                    UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_intersititialVideoPosId, 3, (int)AdvManufacturer.YouLiangHui, null);
                }
                
            }

            /// <summary>
            /// Exposure is only logged here; the class's one server report is made in OnAdShown.
            /// </summary>
            public void OnAdExposured()
            {
                string logStr = "OnAdExposured";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdClicked()
            {
                string logStr = "OnAdClicked";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdLeaveApp()
            {
                string logStr = "OnAdLeaveApp";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdClosed()
            {
                string logStr = "OnAdClosed";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                // Reloads the kind that has just closed.
                Instance.LoadAd(index);
            }

            public void OnAdRenderSuccess()
            {
                string logStr = "OnAdRenderSuccess";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdRenderFail()
            {
                string logStr = "OnAdRenderFail";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            /// <summary>
            /// From here on, each video callback only shows a toast and writes a log line; none of
            /// them changes any state.
            /// </summary>
            public void OnVideoCached()
            {
                string logStr = "OnVideoCached";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoInit()
            {
                string logStr = "OnVideoInit";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoLoading()
            {
                string logStr = "OnVideoLoading";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoStarted()
            {
                string logStr = "OnVideoStarted";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoPaused()
            {
                string logStr = "OnVideoPaused";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoCompleted()
            {
                string logStr = "OnVideoCompleted";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoError()
            {
                string logStr = "OnVideoError";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoDetailPageShown()
            {
                string logStr = "OnVideoDetailPageShown";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoDetailPageClosed()
            {
                string logStr = "OnVideoDetailPageClosed";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }
        }
    }
}
