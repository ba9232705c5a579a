// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): not the SDK, and no ad is shown
// or paid for. A loaded rewarded video is used up by Show, which on the next frame raises
// OnAdRewarded (when the viewer watched it to the end, Host.viewer) and then OnAdClosed.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    /// <summary>
    /// A view stays until Destroy; views counts those not yet destroyed.
    /// </summary>
    public class BannerView
    {
        public static int views;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            views++;
        }

        public void LoadAd(AdRequest request) { }

        public void Destroy()
        {
            views--;
        }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        internal static void Reset()
        {
            Instance = new RewardBasedVideoAd();
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            bool watched = Host.viewer == ShowResult.Finished;
            Host.Later(() =>
            {
                if (watched)
                {
                    OnAdRewarded?.Invoke(this, new Reward());
                }
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
