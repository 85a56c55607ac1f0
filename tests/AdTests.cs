using System.Text.RegularExpressions;
using UnityEngine;
using YFAPI.ADV;
using Xunit;

/// <summary>
/// Ads through the start: the splash at launch, rewarded videos, interstitials and banners, and
/// the Android side's messages.
/// </summary>
public class AdTests
{
    static YFAdvMgr Ads
    {
        get { return UnitySingleton<YFAdvMgr>.Instance; }
    }

    /// <summary>
    /// Launches with the splash counter at count; returns what the splash printed and how often
    /// an added splash callback ran.
    /// </summary>
    static (string shown, int calls) Splash(int count, float seconds)
    {
        Harness.NewPrefs(autoLogin: false);
        PlayerPrefs.SetInt("SPLASH_PLAY_COUNT", count);
        Player player = Harness.Launch(fresh: false);
        int calls = 0;
        Ads.AddSplashOverCallBack(() => calls++);
        string shown = player.Run("show YFAdvMgr\nwait " + seconds + "\nshow YFAdvMgr");
        return (shown, calls);
    }

    [Fact]
    public void NetworksTakeTheirWeightedTurns()
    {
        (string shown, int calls) = Splash(0, 1.3f);
        Assert.Equal("YFAdvMgr\n  AwakeLogo\n[ad] Example load splash\n[ad] Example show splash\nYFAdvMgr\n", shown);
        Assert.Equal((1, 1), (calls, PlayerPrefs.GetInt("SPLASH_PLAY_COUNT")));
        Assert.Contains("[ad] SplashExample show splash", Splash(1, 1.3f).shown);
        // BaiDu has no splash: its turn passes, and the fallback ends the splash at 4.5 s.
        (shown, calls) = Splash(2, 4.4f);
        Assert.Equal("YFAdvMgr\n  AwakeLogo\nYFAdvMgr\n  AwakeLogo\n", shown);
        Assert.Equal((0, 3), (calls, PlayerPrefs.GetInt("SPLASH_PLAY_COUNT")));
        Assert.Equal(1, Splash(2, 4.6f).calls);
        Splash(4, 1.3f);
        Assert.Equal(0, PlayerPrefs.GetInt("SPLASH_PLAY_COUNT"));
        // A counter saved under larger weights starts the round again.
        Assert.Contains("[ad] Example load splash", Splash(7, 1.3f).shown);

        // Weights 2 and 1: counter values 0 and 1 go to the first network, 2 to the second, then back.
        Player player = Harness.Launch();
        AdvItem[] items = Ads.advRates.Find(r => r.advType == AdvType.Intersititial).advItems;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].playCount = i == 0 ? 2 : i == 1 ? 1 : 0;
        }
        player.Run("wait 0.1");
        shown = player.Run("call YFAdvMgr ShowExpressFullScreenVideoAd\ncall YFAdvMgr ShowExpressFullScreenVideoAd\ncall YFAdvMgr ShowExpressFullScreenVideoAd\ncall YFAdvMgr ShowExpressFullScreenVideoAd");
        Assert.Matches("^\\[ad\\] Example show interstitial\n\\[ad\\] Example show interstitial\n(.*\n)*\\[ad\\] Example show interstitial\n$", shown);
        Assert.Contains("[toast] 请先加载广告", shown);
    }

    [Fact]
    public void ARewardedVideoOnTheLevelScreenAddsHints()
    {
        Player player = Harness.Launch();
        player.Run("wait 0.1\nclick Gate1");
        string shown = player.Run("call YFAdvMgr ShowExpressRewardAd\nwait 3");
        Assert.Matches("\\[server\\] ad shown: csj-reward-video type 1 network 1 for .*\n\\[ad\\] Example show reward video\n", shown);
        Assert.Contains("[server] ad closed", shown);
        Assert.Contains("Txt_Count \"6\"", player.Run("show Btn_GetTip"));
        // YouLiangHui's video is not loaded yet: it loads and says so instead of playing.
        shown = player.Run("call YFAdvMgr ShowExpressRewardAd\nwait 0.1");
        Assert.Contains("[toast] 请先加载广告", shown);
        Assert.DoesNotContain("OnRewarded", shown);
        // BaiDu plays on the Android side, which reports a close before the reward: nothing is paid.
        shown = player.Run("call YFAdvMgr ShowExpressRewardAd\nwait 0.1\ncall YFAdvMgr CloseAdToServer\nwait 3.6\nshow Btn_GetTip");
        Assert.Contains("[android] Unity2AndroidAD.ShowBaiDuReward(baidu-reward-video)", shown);
        Assert.EndsWith("Txt_Count \"6\"\n", shown);
        Assert.EndsWith("Txt_Count \"9\"\n", player.Run("call YFAdvMgr CallReward\nwait 3.6\nshow Btn_GetTip"));
        shown = player.Run("call YFAdvMgr LoadExpressRewardAd\ncall YFAdvMgr ShowExpressRewardAd\ncall YFAdvMgr ShowExpressRewardAd\nwait 0.1");
        Assert.Contains("[ad] SigmobAdMgr show reward video", shown);
        Assert.Contains("[android] Unity2AndroidAD.ShowKuaiShouRewardAdv(5000000001)", shown);
    }

    [Fact]
    public void InterstitialsBannersAndAndroidReports()
    {
        Player player = Harness.Launch();
        string shown = player.Run("wait 0.1\ncall YFAdvMgr LoadExpressFullScreenVideoAd" + string.Concat(System.Linq.Enumerable.Repeat("\ncall YFAdvMgr ShowExpressFullScreenVideoAd\nwait 0.1", 5)));
        Assert.Contains("[android] Unity2AndroidAD.LoadBaiDuIntersititialAd(baidu-interstitial-video)", shown);
        Assert.Contains("[ad] Example show interstitial", shown);
        Assert.Matches("YLH: OnAdShown\n(.*\n)*\\[server\\] ad shown: ylh-interstitial-video type 3 network 2", shown);
        Assert.Contains("[android] Unity2AndroidAD.ShowBaiDuIntersititialAd()", shown);
        Assert.Contains("[ad] SigmobAdMgr show interstitial", shown);
        Assert.Contains("[android] Unity2AndroidAD.ShowKuaiShouInterstitialAd(5000000002)", shown);
        Assert.Contains("YLH: OnAdShown", player.Run("call YFAdvMgr ShowNoVideoAd\ncall YFAdvMgr ShowNoVideoAd"));
        shown = player.Run("call YFAdvMgr LoadExpressBannerAd\ncall YFAdvMgr ShowExpressBannerAd\ncall YFAdvMgr ShowExpressBannerAd\nwait 0.1\ncall YFAdvMgr CloseBannerAd\ncall YFAdvMgr ClearAd");
        Assert.Contains("[ad] Example load banner\n[ad] Example show banner\n", shown);
        Assert.Contains("[server] ad shown: ylh-banner type 2 network 2", shown);
        Assert.Contains("[ad] Example close banner\n[toast] OnAdClosed", shown);
        Assert.EndsWith("[ad] Example dispose ads\n", shown);
        shown = player.Run("call YFAdvMgr AddFullAdToServer 3,5\nwait 0.1\ncall YFAdvMgr AddFullAdToServer 3,3\nwait 0.1\ncall YFAdvMgr AddFullAdToServer 3,1\nwait 0.1");
        Assert.Matches("ad shown: 5000000002 type 3 network 5 .*\n(.*\n)*.*ad shown: baidu-interstitial-video type 3 network 3 .*\n(.*\n)*.*ad shown:  type 3 network 1 ", shown);
    }
}
