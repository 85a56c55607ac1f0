// Stand-ins for the other ad networks' Unity plug-ins that YFAdvMgr gets with GetComponent
// (ChangShangJia, Union, YouLiangHui's splash, Sigmob, KuaiShou): they print what they load and
// show. A rewarded show ends as a rewarded video's close does (CallReward, CloseAdToServer); a
// splash show sets YFAdvMgr.isSplashAdShow and ends with SplashAdOver. They reach YFAdvMgr by
// message, as the Android side's UnitySendMessage does.
using UnityEngine;

namespace YFAPI.ADV
{
    /// <summary>
    /// What the stand-in networks share: printing and the messages to YFAdvMgr on their object.
    /// </summary>
    public class StandInNetwork : MonoBehaviour
    {
        protected void Print(string what)
        {
            Debug.Log("[ad] " + GetType().Name + " " + what);
        }

        protected void EndRewardedShow()
        {
            gameObject.SendMessage("CallReward");
            gameObject.SendMessage("CloseAdToServer", "");
        }

        protected void ShowSplash()
        {
            Print("show splash");
            foreach (Component c in gameObject.components)
            {
                System.Reflection.FieldInfo field = c.GetType().GetField("isSplashAdShow");
                if (field != null)
                {
                    field.SetValue(c, true);
                }
            }
            gameObject.SendMessage("SplashAdOver");
        }
    }
}

namespace YFAPI.ADV.ChangShangJia
{
    public class Example : StandInNetwork
    {
        public void LoadSplashAd()
        {
            Print("load splash");
            ShowSplash();
        }

        public void LoadExpressRewardAd()
        {
            Print("load reward video");
        }

        public void ShowExpressRewardAd()
        {
            Print("show reward video");
            EndRewardedShow();
        }

        public void LoadExpressFullScreenVideoAd()
        {
            Print("load interstitial");
        }

        public void ShowExpressFullScreenVideoAd()
        {
            Print("show interstitial");
        }

        public void LoadExpressBannerAd()
        {
            Print("load banner");
        }

        public void ShowExpressBannerAd()
        {
            Print("show banner");
        }

        public void CloseBanner()
        {
            Print("close banner");
        }

        public void DisposeAds()
        {
            Print("dispose ads");
        }
    }
}

namespace Beldetix
{
    public class UnionExample : YFAPI.ADV.StandInNetwork
    {
    }
}

namespace YFAPI.ADV.YouLiangHui
{
    public class SplashExample : StandInNetwork
    {
        public void LoadSplash()
        {
            Print("load splash");
            ShowSplash();
        }
    }
}

namespace YFAPI.ADV.Sigmob
{
    public class SigmobAdMgr : StandInNetwork
    {
        public void LoadRewardVeido()
        {
            Print("load reward video");
        }

        public void ShowRewardAd()
        {
            Print("show reward video");
            EndRewardedShow();
        }

        public void LoadIntersititialAd()
        {
            Print("load interstitial");
        }

        public void ShowIntersititialAd()
        {
            Print("show interstitial");
        }
    }
}

namespace YFAPI.ADV.KuaiShou
{
    /// <summary>
    /// YFAdvMgr imports this namespace; KuaiShou's ads run through the Android bridge.
    /// </summary>
    public class KuaiShouAdMgr : StandInNetwork
    {
    }
}
