// Stand-in for the YouLiangHui (Tencent GDT) ad SDK: a load succeeds at once (OnAdLoaded); a show
// runs the listener's callbacks in an ad's order (shown, exposed; a rewarded video then
// OnRewarded and completed; closed). No ad is fetched or drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Tencent.GDT
{
    public static class Constants
    {
        public const string tagForLog = "YLH";
        public const string intersititialNoVideoPosId = "ylh-interstitial-novideo";
    }

    public class AdSize
    {
        public readonly int width;
        public readonly int height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AdError
    {
        readonly string message;

        public AdError(string message)
        {
            this.message = message;
        }

        public string GetErrorMsg()
        {
            return message;
        }
    }

    public interface IUnifiedBannerAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnDetailPageShown();
        void OnDetailPageClosed();
    }

    public interface IUnifiedInterstitialAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnAdRenderSuccess();
        void OnAdRenderFail();
        void OnVideoCached();
        void OnVideoInit();
        void OnVideoLoading();
        void OnVideoStarted();
        void OnVideoPaused();
        void OnVideoCompleted();
        void OnVideoError();
        void OnVideoDetailPageShown();
        void OnVideoDetailPageClosed();
    }

    public interface IRewardVideoAdListener
    {
        void OnAdLoaded();
        void OnVideoCached();
        void OnAdShown();
        void OnAdExposured();
        void OnRewarded(Dictionary<string, string> rewardData);
        void OnAdClicked();
        void OnVideoCompleted();
        void OnAdClosed();
        void OnError(AdError error);
    }

    public class UnifiedBannerAd
    {
        readonly string posId;
        IUnifiedBannerAdListener listener;

        public UnifiedBannerAd(string posId, AdSize size)
        {
            this.posId = posId;
        }

        public void SetListener(IUnifiedBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void SetAutoSwitchInterval(int seconds)
        {
        }

        public void LoadAndShowAd()
        {
            listener.OnAdLoaded();
            listener.OnAdExposured();
        }

        public AndroidJavaObject GetAndroidNativeView()
        {
            return new AndroidJavaObject("BannerView" + posId);
        }

        public void CloseAd()
        {
            listener.OnAdClosed();
        }
    }

    public class UnifiedInterstitialAd
    {
        readonly string posId;
        IUnifiedInterstitialAdListener listener;

        public UnifiedInterstitialAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IUnifiedInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
        }

        public void LoadAd()
        {
            listener.OnAdLoaded();
        }

        public void LoadFullScreenAd()
        {
            listener.OnAdLoaded();
        }

        public int GetECPM()
        {
            return -1;
        }

        public string GetECPMLevel()
        {
            return "";
        }

        public void Show()
        {
            listener.OnAdShown();
            listener.OnAdExposured();
            listener.OnAdClosed();
        }

        public void ShowFullScreenAd()
        {
            Show();
        }
    }

    public class RewardVideoAd
    {
        readonly string posId;
        IRewardVideoAdListener listener;

        public RewardVideoAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
        }

        public void LoadAd()
        {
            listener.OnAdLoaded();
        }

        public void ShowAD()
        {
            listener.OnAdShown();
            listener.OnAdExposured();
            listener.OnRewarded(new Dictionary<string, string> { { "posId", posId } });
            listener.OnVideoCompleted();
            listener.OnAdClosed();
        }
    }

    public static class AndroidDemoUtils
    {
        public static void ShowView(AndroidJavaObject view, bool show)
        {
            view.Call("setVisibility", show);
        }
    }
}

namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string text)
        {
            Debug.Log("[toast] " + text);
        }
    }
}
