// Stand-in for the maker's framework (Dordevel): DordevelLocator and its ad plugin; ads are not rebuilt: a video is always loaded and ends at once.
using System;
using UnityEngine;

namespace Dordevel
{
    public static class DordevelLocator
    {
        static AdsPlugin _plugin;

        public static AdsPlugin getPlugin()
        {
            return _plugin ?? (_plugin = new AdsPlugin());
        }
    }

    public class AdsPlugin
    {
        /// <summary>Test switch: whether a rewarded video is loaded (true unless a test sets it false).</summary>
        public static bool VideoLoaded = true;

        public bool IsRewardedVideoLoaded
        {
            get { return VideoLoaded; }
            set { VideoLoaded = value; }
        }

        /// <summary>Ends at once: onReward when a video is loaded, else onFail.</summary>
        public void ShowRewardedVideoAd(Action onReward, Action onFail)
        {
            Debug.Log("Ads: rewarded video " + (VideoLoaded ? "watched" : "not loaded"));
            if (VideoLoaded)
            {
                onReward?.Invoke();
            }
            else
            {
                onFail?.Invoke();
            }
        }

        public void ShowInterstitial()
        {
            Debug.Log("Ads: interstitial");
        }

        public void HideBanner()
        {
            Debug.Log("Ads: banner hidden");
        }
    }
}
