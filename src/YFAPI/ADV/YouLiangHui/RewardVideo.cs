/*
 * Loads and shows one YouLiangHui reward video at a time and hands a finished viewing back to
 * YFAdvMgr. A load replaces the ad object and clears the static ready flag, which the listener
 * sets only for the current ad. The listener tracks in isOver whether OnRewarded came during the
 * current showing. On close, if it did, the listener runs the game's reward handlers and reports
 * the close, and in every case it loads the next ad. The static Instance set in Awake is how the
 * listener reaches the ad and reloads it.
 */
using Tencent.GDT;
using ToastPlugin;
using UnityEngine;

namespace YFAPI.ADV.YouLiangHui
{
    public class RewardVideo : MonoBehaviour
    {
        /// <summary>
        /// SetVideoMuted receives the negation of this, so with true the video plays with sound.
        /// </summary>
        private bool volumeOn = true;

        public static RewardVideo Instance;

        private RewardVideoAd rewardVideoAd;

        /// <summary>
        /// Static and shared: cleared by each load and set by OnAdLoaded for the current ad only.
        /// </summary>
        private static bool isLoaded = false;
        /// <summary>
        /// True once OnRewarded has fired since the last OnAdShown.
        /// </summary>
        private static bool isOver = false;

        void Awake()
        {
            Instance = this;
        }

        public void LoadRewardVideoAd()
        {
            isLoaded = false;
            rewardVideoAd = new RewardVideoAd(YFAdvID.ylh_rewardVideoPosId);
            rewardVideoAd.SetListener(new ExampleRewardVideoADListener(rewardVideoAd));
            rewardVideoAd.SetVideoMuted(!volumeOn);
            rewardVideoAd.LoadAd();
        }

        public void ShowRewardVideoAd()
        {
            // A show before the ad is ready starts a new load and returns without showing; the
            // caller has to show again later.
            if (rewardVideoAd == null || !isLoaded)
            {
                string logStr = "请先加载广告";
                LoadRewardVideoAd();
                if (!isLoaded)
                {
                    logStr = "等待广告加载完成";
                }

                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                return;
            }
            rewardVideoAd.ShowAD();
        }

        private sealed class ExampleRewardVideoADListener : IRewardVideoAdListener
        {
            /// <summary>
            /// The ad this listener was set on. A load that a newer ad has replaced marks nothing
            /// ready.
            /// </summary>
            private readonly RewardVideoAd ad;

            public ExampleRewardVideoADListener(RewardVideoAd ad)
            {
                this.ad = ad;
            }

            public void OnAdLoaded()
            {
                if (ad == Instance.rewardVideoAd)
                {
                    isLoaded = true;
                }
                string logStr = "OnAdLoaded";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoCached()
            {
                string logStr = "OnVideoCached";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdShown()
            {
                string logStr = "OnAdShown";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                // Cleared at each showing so that a reward from an earlier showing cannot count
                // for this one.
                isOver = false;
            }

            public void OnAdExposured()
            {
                string logStr = "OnAdExposured";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnRewarded(System.Collections.Generic.Dictionary<string, string> rewardData)
            {
                // The reward data is only logged, key by key; YFAdvMgr's reward depends on isOver
                // alone.
                string logStr = "OnRewarded";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                foreach (var value in rewardData)
                {
                    Debug.unityLogger.Log(Constants.tagForLog, value.Key + "=" + value.Value);
                }
                isOver = true;
            }

            public void OnAdClicked()
            {
                string logStr = "OnAdClicked";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnVideoCompleted()
            {
                string logStr = "OnVideoCompleted";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }

            public void OnAdClosed()
            {
                string logStr = "OnAdClosed";
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
                // Closing before OnRewarded skips the first two steps. Their order is: reward the
                // game, report the close, then preload the next ad, as the shown one is used up.
                if (isOver)
                {
                    UnitySingleton<YFAdvMgr>.Instance.CallReward();
                    UnitySingleton<YFAdvMgr>.Instance.CloseAdToServer();

                }
                // The reload runs whether or not the viewing earned the reward.
                RewardVideo.Instance.LoadRewardVideoAd();
            }

            public void OnError(AdError error)
            {
                // An error leaves isLoaded false, so the next show starts a new load.
                string logStr = "OnError" + error.GetErrorMsg();
                ToastHelper.ShowToast(logStr);
                Debug.unityLogger.Log(Constants.tagForLog, logStr);
            }
        }
    }
}
