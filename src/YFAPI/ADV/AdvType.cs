namespace YFAPI.ADV
{
    /// <summary>
    /// The kinds of ad.
    /// </summary>
    public enum AdvType
    {
        Splash,
        RewardVideo,
        Intersititial,
        Banner
    }

    /// <summary>
    /// The ad networks; each value is the network code sent to the server.
    /// </summary>
    public enum AdvManufacturer
    {
        ChangShangJia = 1,
        YouLiangHui = 2,
        BaiDu = 3,
        Sigmob = 4,
        KuaiShou = 5
    }
}
