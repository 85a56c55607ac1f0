namespace YFAPI.ADV
{
    /// <summary>
    /// The ad position ids of each network.
    /// </summary>
    public static class YFAdvID
    {
        /// <summary>
        /// Shows debug toasts such as the memory clean-up on pause.
        /// </summary>
        public static bool isDebugMode = false;

        public static string csj_rewardVideoPosId = "csj-reward-video";
        public static string ylh_rewardVideoPosId = "ylh-reward-video";
        public static string ylh_bannerPosId = "ylh-banner";
        public static string ylh_intersititialVideoPosId = "ylh-interstitial-video";
        public static string ylh_intersititialFullScreenVideoPosId = "ylh-interstitial-fullscreen";
        public static string sigmob_rewardVideoPosId = "sigmob-reward-video";
        public static string baidu_rewardVideoPosId = "baidu-reward-video";
        public static string baidu_intersititialVideoPosId = "baidu-interstitial-video";
        public static long kuaishou_rewardVideoPosId = 5000000001;
        public static long kuaishou_intersititialVideoPosId = 5000000002;
    }
}
