/*
 * Shows a YouLiangHui banner of 375 by 60 with automatic refresh, replacing any banner this
 * component showed before, and reports each exposure to the ad server. The listener shows a toast
 * and writes a log line for every banner event.
 */
using Tencent.GDT;
using ToastPlugin;
using UnityEngine;


namespace YFAPI.ADV.YouLiangHui
{
    public class BannerExample : MonoBehaviour
    {
        /// <summary>
        /// The banner currently shown; it is replaced on every LoadAndShowBanner call.
        /// </summary>
        public UnifiedBannerAd ad;
        public void LoadAndShowBanner()
        {
            // Closing first keeps banners from stacking when this is called again while one is
            // showing.
            CloseBannerAdView();
            ad = new UnifiedBannerAd(YFAdvID.ylh_bannerPosId, new AdSize(375, 60));
            // 设置监听
            ad.SetListener(new ExampleBannerListener());
            // 设置广告自动刷新时间
            ad.SetAutoSwitchInterval(120);
            // 加载广告，并展示
            ad.LoadAndShowAd();
            // Puts the banner's native Android view on screen right after the load request, before
            // OnAdLoaded has fired.
            AndroidDemoUtils.ShowView(ad.GetAndroidNativeView(), true);
        }
        public void CloseBannerAdView()
        {
            try
            {
                // There is nothing to close before the first banner is created.
                if (ad == null)
                    return;
                ad.CloseAd();

            }
            catch (System.Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// A new listener is created for every banner; it keeps no state.
        /// </summary>
        private class ExampleBannerListener : IUnifiedBannerAdListener
        {
            public void OnAdLoaded()
            {
                string logStr = "OnAdLoaded";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnError(AdError error)
            {
                string logStr = "OnError" + error.GetErrorMsg();
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdExposured()
            {
                string logStr = "OnAdExposured";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                // Each exposure is reported with 2 as the type code used for banners.
                UnitySingleton<ADHTTP>.Instance.AddAdvertToServer(YFAdvID.ylh_bannerPosId, 2, (int)AdvManufacturer.YouLiangHui, null);//横幅广告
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
            }

            public void OnDetailPageShown()
            {
                string logStr = "OnDetailPageShown";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnDetailPageClosed()
            {
                string logStr = "OnDetailPageClosed";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }
        }
    }
}
